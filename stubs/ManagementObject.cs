// Stand-in for WMI (System.Management), which Mono does not implement: only what Util.IsX64
// calls. The Win32_Processor object answers AddressWidth with this machine's own address width.
namespace System.Management
{
    public class ManagementObject : IDisposable
    {
        private readonly string path;

        public ManagementObject(string path)
        {
            this.path = path;
        }

        public object this[string propertyName]
        {
            get
            {
                if (path.StartsWith("Win32_Processor") && propertyName == "AddressWidth")
                {
                    return (ushort)(Environment.Is64BitOperatingSystem ? 64 : 32);
                }
                throw new NotSupportedException(path + " " + propertyName);
            }
        }

        public void Dispose()
        {
        }
    }
}
