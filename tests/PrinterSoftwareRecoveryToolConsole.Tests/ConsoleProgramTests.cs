/*
 * Runs the console program the way a user would, through the bash scripts in the stubs folder, and
 * checks its exit codes and the files it leaves behind. Each test gets a new temporary folder that
 * stands in for the machine, and that folder is the scripts' working directory. Install sets up a
 * package version there first, and Read loads files back from inside it. The codes being checked
 * are 1 for usage, 2 for not installed, 3 for a version above the range, 4 for too old, 5 for a
 * failed backup and 0 for success.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PrinterSoftwareRecoveryToolConsole.Tests
{
    /// <summary>
    /// Runs the console program as a user does, through stubs/run-console, each case in a folder
    /// of its own that stands in for a 64-bit Windows machine.
    /// </summary>
    public class ConsoleProgramTests : IDisposable
    {
        /// <summary>
        /// Read combines these paths with the machine folder, so they name files inside it rather
        /// than a real drive.
        /// </summary>
        private const string X86Folder = "C:/Program Files (x86)/StarNorberia/PrinterSoftware/";
        private const string X64Folder = "C:/Program Files/StarNorberia/PrinterSoftware/";
        /// <summary>
        /// One library in the x86 folder and three in the x64 folder; every update test expects
        /// each of them to be replaced and backed up.
        /// </summary>
        private static readonly string[] UpdatedLibraries =
        {
            X86Folder + "StarIOPort.dll",
            X64Folder + "StarIOPort.dll",
            X64Folder + "WindowsPrintingController.dll",
            X64Folder + "WindowsPrintingController2.dll",
        };

        private static readonly string Stubs = FindStubs();
        /// <summary>
        /// xUnit creates a new instance for each test, so each case gets its own random folder, and
        /// Dispose deletes it together with its contents.
        /// </summary>
        private readonly string machine = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(machine, true);
        }

        [Fact]
        public void NoOrUnknownOptionPrintsUsageAndExits1()
        {
            string output;
            Assert.Equal(1, Run("run-console", "/X", out output));
            Assert.Contains("PrinterSoftwareRecoveryToolConsole <option>", output);
            Assert.Equal(1, Run("run-console", "", out output));
        }

        [Fact]
        public void PackageNotInstalledExits2AndWritesNothing()
        {
            // "-mpop -q" is converted to "/MPOP /Q" before it is checked.
            Assert.Equal(2, RunConsole("-mpop -q"));
            Assert.Empty(Directory.GetFileSystemEntries(machine));
        }

        [Fact]
        public void VersionAboveTheRangeExits3()
        {
            Install("LEGACY", "3.5.0");
            Assert.Equal(3, RunConsole("/LEGACY /Q"));
        }

        [Fact]
        public void TooOldOutranksNotInstalled()
        {
            Install("LEGACY", "2.9.0");
            // With LEGACY at 2.9.0 and MPOP absent, the run exits 4, not 2.
            Assert.Equal(4, RunConsole("/LEGACY /MPOP /Q"));
        }

        [Fact]
        public void Bsc10VersionIsReadFromItsUninstallEntry()
        {
            Install("BSC10", "1.9.0");
            Assert.Equal(4, RunConsole("/BSC10 /Q"));
        }

        [Fact]
        public void UpdateBacksUpAndReplacesEachLibrary()
        {
            Install("LEGACY", "3.1.0");
            byte[] original = Read(X86Folder + "StarIOPort.dll");
            byte[] bundled = File.ReadAllBytes(Path.Combine(Stubs, "PrinterLibrary/bin/PrinterLibrary.dll"));

            Assert.Equal(0, RunConsole("/LEGACY /Q"));
            foreach (string library in UpdatedLibraries)
            {
                Assert.Equal(bundled, Read(library));
                string architecture = library.StartsWith(X86Folder) ? "x86/" : "x64/";
                // Each backup keeps its file name under its architecture, so X64Folder plus
                // WindowsPrintingController.dll is expected at
                // backup/PrinterSoftware/x64/WindowsPrintingController.dll.
                Assert.Equal(original, Read("backup/PrinterSoftware/" + architecture + Path.GetFileName(library)));
            }
            Assert.Equal(3, RunConsole("/LEGACY /Q"));
        }

        [Fact]
        public void RestoreCopiesTheBackupsBack()
        {
            Install("LEGACY", "3.1.0");
            byte[] original = Read(X86Folder + "StarIOPort.dll");
            Assert.Equal(0, RunConsole("/LEGACY /Q"));

            Assert.Equal(0, RunConsole("/LEGACY /R /Q"));
            foreach (string library in UpdatedLibraries)
            {
                Assert.Equal(original, Read(library));
            }
            Assert.Equal(3, RunConsole("/LEGACY /R /Q"));
        }

        [Fact]
        public void UpdateStopsAtTheFirstLibraryItCannotBackUp()
        {
            Install("LEGACY", "3.1.0");
            // With the second x64 library gone, the run exits 5, and the x86 StarIOPort.dll is
            // still the original.
            File.Delete(Path.Combine(machine, X64Folder + "WindowsPrintingController.dll"));
            byte[] original = Read(X86Folder + "StarIOPort.dll");

            Assert.Equal(5, RunConsole("/LEGACY /Q"));
            Assert.Equal(original, Read(X86Folder + "StarIOPort.dll"));
        }

        private static string FindStubs()
        {
            DirectoryInfo directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Climbs from the test binary's folder through its parents until one contains
            // stubs/run-console.
            while (!File.Exists(Path.Combine(directory.FullName, "stubs/run-console")))
            {
                directory = directory.Parent;
            }
            return Path.Combine(directory.FullName, "stubs");
        }

        private byte[] Read(string path)
        {
            return File.ReadAllBytes(Path.Combine(machine, path));
        }

        private void Install(string type, string version)
        {
            string output;
            Assert.Equal(0, Run("install-printer-software", type + " " + version, out output));
        }

        private int RunConsole(string arguments)
        {
            string output;
            return Run("run-console", arguments, out output);
        }

        private int Run(string script, string arguments, out string output)
        {
            // Only the script path is quoted, so spaces in it survive; the arguments stay
            // unquoted, so bash splits "/LEGACY /Q" into separate words.
            ProcessStartInfo startInfo = new ProcessStartInfo("bash", "\"" + Path.Combine(Stubs, script) + "\" " + arguments)
            {
                WorkingDirectory = machine,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process process = Process.Start(startInfo))
            {
                // Reading all of the output before WaitForExit keeps a full pipe buffer from
                // blocking the child process.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
