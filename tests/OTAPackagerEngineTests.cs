using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using ICSharpCode.SharpZipLib.Zip;
using Selnovia.OTA.PackagerDaemon;
using Xunit;

namespace Selnovia.OTA.PackagerDaemon.Tests
{
    public class OTAPackagerEngineTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Chains the two stages as GenerateWindow.otaPackagerWroker does and reads the result back.
        /// </summary>
        [Fact]
        public void GenerateMakesFinalPackageHoldingEncryptedInnerPackage()
        {
            string srcDir = Path.Combine(root, "src");
            string outDir = Path.Combine(root, "out");
            string tempDir = Path.Combine(outDir, Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(srcDir, "sub"));
            Directory.CreateDirectory(tempDir);
            File.WriteAllText(Path.Combine(srcDir, "setup.exe"), "installer");
            File.WriteAllText(Path.Combine(srcDir, "sub", "check.bat"), "exit 0");
            DeployInfo deployInfo = new DeployInfo { deployFilePath = "App/setup.exe", rebootFlag = "1", resultCheckScript = "App/sub/check.bat" };
            PackageInfo packageInfo = new PackageInfo { packageType = "App", version = "1.0.0.1", arch = "x64", os = "win7/Ubuntu-14.04", installerTool = "Inno Setup" };
            List<int> stage1 = new List<int>();
            List<int> stage2 = new List<int>();

            string password;
            Assert.True(OTAPackagerEngine.CreateInnerPackage(deployInfo, srcDir, tempDir, "App", (s, p) => stage1.Add(p.Percent), out password));
            packageInfo.password = password;
            // The inner package is written to tempDir as name plus ".zip".
            Assert.True(OTAPackagerEngine.CreateUltimatePackage(packageInfo, Path.Combine(tempDir, "App.zip"), (s, p) => stage2.Add(p.Percent), outDir));

            // Each stage must end by reporting 100 percent.
            Assert.Equal(100, stage1[stage1.Count - 1]);
            Assert.Equal(100, stage2[stage2.Count - 1]);
            // The final package is named packageType_version.zip, here App_1.0.0.1.zip.
            using (ZipFile final = new ZipFile(Path.Combine(outDir, "App_1.0.0.1.zip")))
            {
                PackageInfo read = (PackageInfo)new XmlSerializer(typeof(PackageInfo)).Deserialize(final.GetInputStream(final.GetEntry("PackageInfo.xml")));
                Assert.Equal(new[] { "App", "1.0.0.1", "x64", "win7/Ubuntu-14.04", "Inno Setup" }, new[] { read.packageType, read.version, read.arch, read.os, read.installerTool });
                Assert.False(string.IsNullOrEmpty(read.password));
                // The password stored in PackageInfo.xml must be the one CreateInnerPackage
                // returned, or the inner package cannot be opened.
                Assert.Equal(password, read.password);

                // The entry stream is copied into memory because ZipFile needs a seekable stream
                // to read the central directory.
                MemoryStream innerBytes = new MemoryStream();
                final.GetInputStream(final.GetEntry("App.zip")).CopyTo(innerBytes);
                using (ZipFile inner = new ZipFile(innerBytes))
                {
                    // Reading an entry before a password is set must throw, which shows the inner
                    // entries are encrypted rather than merely zipped.
                    Assert.Throws<ZipException>(() => inner.GetInputStream(inner.GetEntry("App/setup.exe")));
                    inner.Password = read.password;
                    Assert.Equal("installer", new StreamReader(inner.GetInputStream(inner.GetEntry("App/setup.exe"))).ReadToEnd());
                    Assert.Equal("exit 0", new StreamReader(inner.GetInputStream(inner.GetEntry("App/sub/check.bat"))).ReadToEnd());
                    DeployInfo readDeploy = (DeployInfo)new XmlSerializer(typeof(DeployInfo)).Deserialize(inner.GetInputStream(inner.GetEntry("DeployInfo.xml")));
                    Assert.Equal(new[] { "App/setup.exe", "1", "App/sub/check.bat" }, new[] { readDeploy.deployFilePath, readDeploy.rebootFlag, readDeploy.resultCheckScript });
                    // Two source files plus DeployInfo.xml, so no separate directory entries are
                    // expected.
                    Assert.Equal(3, inner.Count);
                }
            }
        }

        [Fact]
        public void StagesReturnFalseWhenTheirInputIsMissing()
        {
            // Created so Dispose can delete it, since Directory.Delete throws on a missing folder.
            Directory.CreateDirectory(root);
            string password;

            Assert.False(OTAPackagerEngine.CreateInnerPackage(new DeployInfo(), Path.Combine(root, "none"), root, "App", null, out password));
            Assert.False(OTAPackagerEngine.CreateUltimatePackage(new PackageInfo { packageType = "App", version = "1.0.0.1" }, Path.Combine(root, "App.zip"), null, root));
            // A failed stage must leave no final package behind.
            Assert.False(File.Exists(Path.Combine(root, "App_1.0.0.1.zip")));
        }
    }
}
