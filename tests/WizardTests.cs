using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Windows Forms tests share one UI: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValnoDor.Tests
{
    public class WizardTests
    {
        private static T Find<T>(Control root, string text) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T && c.Text == text)
                    return (T)c;
                T inner = Find<T>(c, text);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        private static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        /// <summary>Runs Program.Main; once its window is up, records it and whether it shows label,
        /// then clicks the button named close.</summary>
        private static Form RunMain(string label, string close, out bool labelShown)
        {
            Form shown = null;
            bool found = false;
            EventHandler idle = null;
            idle = delegate
            {
                Application.Idle -= idle;
                shown = Application.OpenForms[Application.OpenForms.Count - 1];
                found = Find<Label>(shown, label) != null;
                Find<Button>(shown, close).PerformClick();
            };
            Application.Idle += idle;
            typeof(SetupForm).Assembly.EntryPoint.Invoke(null, null);
            labelShown = found;
            return shown;
        }

        [Fact]
        public void StartOpensWizardOrAlreadyInstalledWindowAndEachCloses()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "YuDun");
            bool shown;
            Assert.IsType<SetupForm>(RunMain("安装位置：" + dir, "退出", out shown));
            Assert.True(shown);
            Assert.False(Directory.Exists(dir));

            string exe = Path.Combine(dir, "YuDun.exe");
            Directory.CreateDirectory(dir);
            File.WriteAllText(exe, "");
            try
            {
                Form blocked = RunMain("无法继续安装", "关闭", out shown);
                Assert.IsType<AlreadyInstalledForm>(blocked);
                Assert.True(shown);
                Assert.True(blocked.IsDisposed);
            }
            finally
            {
                File.Delete(exe);
            }
        }

        [Fact]
        public void InstallBehindTheLicenceWritesPayloadAndShortcutThenFinishRunsTheApp()
        {
            string dir = NewFolder();
            SetupForm form = new SetupForm(dir);
            form.Show();
            Button install = Find<Button>(form, "立即安装");
            CheckBox agree = Find<CheckBox>(form, "我已阅读并同意《许可协议》");
            Assert.False(install.Enabled);
            agree.Checked = true;
            Assert.True(install.Enabled);
            agree.Checked = false;
            Assert.False(install.Enabled);

            agree.Checked = true;
            install.PerformClick();
            Button finish = Find<Button>(form, "完成");
            Stopwatch wait = Stopwatch.StartNew();
            while (!finish.Visible && wait.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(finish.Visible);
            Assert.NotNull(Find<Label>(form, "100%"));

            foreach (Payload item in PayloadManifest.Items)
            {
                MemoryStream bundled = new MemoryStream();
                using (Stream res = typeof(SetupForm).Assembly.GetManifestResourceStream(item.Resource))
                    res.CopyTo(bundled);
                Assert.Equal(bundled.ToArray(), File.ReadAllBytes(Path.Combine(dir, item.Target)));
            }
            Assert.True(File.Exists(Path.Combine(dir, "app", "js", "app.js")));
            string shortcut = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "欲盾电脑管家.url");
            Assert.Contains(new Uri(Path.Combine(dir, "YuDun.exe")).AbsoluteUri, File.ReadAllText(shortcut));

            // 立即运行 is ticked by default: 完成 starts the installed YuDun.exe.
            finish.PerformClick();
            Assert.True(form.IsDisposed);
            int app = 0;
            for (int i = 0; i < 100 && app == 0; i++, Thread.Sleep(50))
                app = Directory.GetDirectories("/proc").Select(p => Path.GetFileName(p)).Where(p => p.All(char.IsDigit))
                    .Where(p => { try { return File.ReadAllText("/proc/" + p + "/cmdline").Contains(Path.Combine(dir, "YuDun.exe")); } catch (IOException) { return false; } })
                    .Select(int.Parse).FirstOrDefault();
            Assert.NotEqual(0, app);
            Process.GetProcessById(app).Kill();
        }

        [Fact]
        public void InstallOverAnExistingFileFailsAndLeavesIt()
        {
            string dir = NewFolder();
            string leftover = Path.Combine(dir, "app", "index.html");
            Directory.CreateDirectory(Path.GetDirectoryName(leftover));
            File.WriteAllText(leftover, "old");
            Assert.Throws<IOException>(() => Installer.DoInstall(dir, false, delegate { }));
            Assert.Equal("old", File.ReadAllText(leftover));
        }
    }
}
