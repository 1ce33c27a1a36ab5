namespace Selnovia.OTA.PackagerDaemon
{
    /// <summary>
    /// What the final package says of itself; stored in it as PackageInfo.xml. password is the
    /// inner package's, set once the inner stage has made it.
    /// </summary>
    public class PackageInfo
    {
        public string packageType;
        public string version;
        public string arch;
        public string os;
        public string installerTool;
        public string password;
    }
}
