/*
 * Installs a handler that loads referenced DLLs from resources embedded in this executable, then
 * starts the WPF application. The handler is attached before App.Main runs, so any assembly that
 * normal probing cannot find during startup is served from the embedded bytes instead.
 */
using System;
using System.IO;
using System.Reflection;

namespace OTAPackager
{
    public class LoadDLL
    {
        [STAThreadAttribute]
        public static void Main()
        {
            // Registration has to come first; if App.Main ran before it, the types from embedded
            // DLLs would fail to resolve.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                Assembly thisExe = Assembly.GetExecutingAssembly();
                AssemblyName asmName = new AssemblyName(args.Name);
                string strResource = asmName.Name + ".dll";

                // Satellite assemblies are looked up under a culture prefix, e.g.
                // "zh-CN\Name.dll". A name with no culture part has a null CultureInfo.
                if (asmName.CultureInfo != null && !asmName.CultureInfo.Equals(System.Globalization.CultureInfo.InvariantCulture))
                    strResource = String.Format("{0}\\{1}", asmName.CultureInfo, strResource);

                using (Stream stream = thisExe.GetManifestResourceStream(strResource))
                {
                    // Returning null tells the runtime this handler cannot supply the assembly, so
                    // resolution fails as it would without the handler.
                    if (stream == null)
                        return null;
                    byte[] buf = new Byte[stream.Length];
                    stream.Read(buf, 0, buf.Length);
                    return Assembly.Load(buf);
                }

            };
            App.Main();
        }
    }
}
