using System;
using System.Reflection;
using PrinterSoftwareRecoveryTool;
using Xunit;

namespace PrinterSoftwareRecoveryToolConsole.Tests
{
    /// <summary>
    /// An update writes the bundled libraries of the installed version's group. The stand-in
    /// bundles one library for every group, so a run can't tell the groups apart; this reads them.
    /// </summary>
    public class VersionGroupTests
    {
        [Fact]
        public void PortableBuildsOf20AreInThe20Group()
        {
            Assert.Equal("PSA_Portable_V20", GetGroup(SoftwareType.PSA_Portable, "2.0.5.0"));
            Assert.Equal("PSA_Portable_V21_V22", GetGroup(SoftwareType.PSA_Portable, "2.1.0.0"));
        }

        private static string GetGroup(SoftwareType softwareType, string version)
        {
            MethodInfo getSoftwareTypeDetail = typeof(Util).GetMethod("GetSoftwareTypeDetail", BindingFlags.NonPublic | BindingFlags.Static);
            return getSoftwareTypeDetail.Invoke(null, new object[] { softwareType, new Version(version) }).ToString();
        }
    }
}
