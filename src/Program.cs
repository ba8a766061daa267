using System;
using System.IO;
using System.Windows.Forms;

namespace ValnoDor
{
    internal static class Program
    {
        /// <summary>Opens the wizard for LocalApplicationData\YuDun, or the 无法继续安装 window
        /// when YuDun.exe is already there.</summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "YuDun");
            if (File.Exists(Path.Combine(dir, "YuDun.exe")))
                Application.Run(new AlreadyInstalledForm());
            else
                Application.Run(new SetupForm(dir));
        }
    }
}
