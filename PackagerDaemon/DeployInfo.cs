namespace Selnovia.OTA.PackagerDaemon
{
    /// <summary>
    /// How the inner package is deployed; stored in it as DeployInfo.xml. Paths are relative to
    /// the package root, e.g. "App/setup.exe"; rebootFlag is "1" or "0".
    /// </summary>
    public class DeployInfo
    {
        public string deployFilePath;
        public string rebootFlag;
        public string resultCheckScript;
    }
}
