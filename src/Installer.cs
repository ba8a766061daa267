using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace ValnoDor
{
    /// <summary>One bundled resource and the path under the install directory it is written to.</summary>
    internal class Payload
    {
        public readonly string Resource;
        public readonly string Target;

        public Payload(string resource, string target)
        {
            Resource = resource;
            Target = target;
        }
    }

    internal static class Installer
    {
        /// <summary>
        /// Writes every PayloadManifest item under dir, then the desktop shortcut. Without
        /// overwrite, a file already at a target path stops the install with an IOException.
        /// </summary>
        public static void DoInstall(string dir, bool overwrite, Action<int, string> progress)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            Payload[] items = PayloadManifest.Items;
            for (int i = 0; i < items.Length; i++)
            {
                progress(i * 100 / items.Length, "正在安装 " + items[i].Target + "…");
                string target = Path.Combine(dir, items[i].Target);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                using (Stream src = asm.GetManifestResourceStream(items[i].Resource))
                using (FileStream dst = new FileStream(target, overwrite ? FileMode.Create : FileMode.CreateNew))
                    src.CopyTo(dst);
            }

            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            Directory.CreateDirectory(desktop);
            File.WriteAllText(Path.Combine(desktop, "欲盾电脑管家.url"),
                "[InternetShortcut]\r\nURL=" + new Uri(Path.Combine(dir, "YuDun.exe")).AbsoluteUri + "\r\n");
            progress(100, "安装完成");
        }

        public static void LaunchApp(string dir)
        {
            Process.Start(new ProcessStartInfo(Path.Combine(dir, "YuDun.exe")) { WorkingDirectory = dir });
        }
    }
}
