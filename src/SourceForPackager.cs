/*
 * Bundles package and deploy info with source and output paths so they can pass as the single
 * object argument to the packager thread.
 */
using Selnovia.OTA.PackagerDaemon;

namespace OTAPackager
{
    public struct SourceForPackager
    {
        public PackageInfo packageInfo;
        public DeployInfo deployInfo;
        public string srcDir;
        public string outPath;

        public SourceForPackager(PackageInfo pi, DeployInfo di, string srcDir, string outPath)
        {
            this.packageInfo = pi;
            this.deployInfo = di;
            this.srcDir = srcDir;
            this.outPath = outPath;
        }
    }
}
