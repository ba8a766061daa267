/*
 * Runs a three-page setup wizard and a separate blocked-install dialog, and lists the files an
 * install carries. SetupForm stacks a license page, a progress page and a done page inside one
 * fill panel and switches between them by z-order, while a shared footer swaps its buttons to
 * match. Ticking the agreement box enables Install. Install hides the other buttons and runs
 * Installer.DoInstall on a background thread, whose progress callbacks and final result reach the
 * UI thread through BeginInvoke. AlreadyInstalledForm repeats the same header and footer layout
 * around a warning message and a single close button.
 */
using System;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ValnoDor
{
    /// <summary>Installer wizard: License → progress → finish, with Next/Finish flow
    /// like a real click-through installer. Nothing is installed until you accept and click Install.</summary>
    internal class SetupForm : Form
    {
        /// <summary>
        /// Target folder passed in by the caller. It appears in both path labels and is handed to
        /// the installer and the app launcher, so it must be set before BuildFooter and
        /// BuildDonePage run.
        /// </summary>
        private readonly string installDir;

        /// <summary>
        /// All three pages fill the same content panel, and which one shows depends only on which
        /// is frontmost.
        /// </summary>
        private Panel pageLicense, pageInstall, pageDone;
        private CheckBox agreeCheck, runCheck;
        /// <summary>
        /// Install and Finish share one footer position, and only one of them is visible at a time.
        /// </summary>
        private GreenButton btnInstall, btnFinish;
        private OutlineButton btnExit;
        private ProgressCanvas progress;
        private Label lblStep, lblPct;

        public SetupForm(string dir)
        {
            // installDir and ClientSize are assigned before the builders below because BuildFooter
            // reads both: the first for the path label, the second to right-align the buttons.
            installDir = dir;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(720, 470);
            Text = "欲盾电脑管家 安装向导";
            BackColor = Color.White;
            Font = new Font("Microsoft YaHei UI", 9F);
            // If the icon cannot be extracted from the running executable, the form keeps its
            // default icon instead of failing.
            try { Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }

            Panel header = BuildHeader();
            Panel footer = BuildFooter();
            Panel content = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            // Docking is laid out from the last-added control back to the first. Adding header
            // last lets it claim the top, then footer takes the bottom, and content fills what
            // remains. Adding content last would let it cover the whole client area.
            Controls.Add(content);
            Controls.Add(footer);
            Controls.Add(header);

            pageLicense = BuildLicensePage();
            pageInstall = BuildInstallPage();
            pageDone = BuildDonePage();
            // The first page added sits at the front of the z-order, so the license page is the
            // one shown when the form opens.
            content.Controls.Add(pageLicense);
            content.Controls.Add(pageInstall);
            content.Controls.Add(pageDone);
        }

        // ------------------------------------------------------------------ chrome

        private Panel BuildHeader()
        {
            Panel header = new Panel { Dock = DockStyle.Top, Height = 88, BackColor = Color.White };
            // Draws a one-pixel line in the border colour along the header's bottom edge,
            // separating it from the page content.
            header.Paint += delegate(object s, PaintEventArgs e)
            {
                using (Pen divider = new Pen(Ui.Border))
                    e.Graphics.DrawLine(divider, 0, header.Height - 1, header.Width, header.Height - 1);
            };
            BrandShield mark = new BrandShield();
            mark.Location = new Point(28, 16);
            Label title = new Label { Text = "欲盾电脑管家 安装向导", Font = new Font("Microsoft YaHei UI", 14F, FontStyle.Bold), ForeColor = Ui.Dark, AutoSize = true, Location = new Point(102, 18) };
            Label sub = new Label { Text = "版本 1.0.0 · ZalleVik Security", Font = new Font("Microsoft YaHei UI", 9F), ForeColor = Ui.Gray, AutoSize = true, Location = new Point(104, 52) };
            header.Controls.Add(mark);
            header.Controls.Add(title);
            header.Controls.Add(sub);
            return header;
        }

        private Panel BuildFooter()
        {
            Panel footer = new Panel { Dock = DockStyle.Bottom, Height = 76, BackColor = Color.White };
            // Same divider as the header, but drawn along the footer's top edge.
            footer.Paint += delegate(object s, PaintEventArgs e)
            {
                using (Pen divider = new Pen(Ui.Border))
                    e.Graphics.DrawLine(divider, 0, 0, footer.Width, 0);
            };

            btnInstall = new GreenButton("立即安装") { Size = new Size(148, 42) };
            // Right-aligns the button 28 pixels from the form edge. With a 720-pixel client width
            // and a 148-pixel button, x = 720 - 28 - 148 = 544.
            btnInstall.Location = new Point(ClientSize.Width - 28 - btnInstall.Width, 17);
            // Stays disabled until the agreement box on the license page is ticked.
            btnInstall.Enabled = false;
            btnInstall.Click += delegate { StartInstall(); };

            btnFinish = new GreenButton("完成") { Size = new Size(148, 42) };
            // Placed exactly over the Install button and hidden, so at the finish step the same
            // spot shows a button with a new label.
            btnFinish.Location = btnInstall.Location;
            btnFinish.Visible = false;
            btnFinish.Click += delegate
            {
                // runCheck starts ticked, so unless the user clears it the installed app is
                // launched from installDir before the wizard closes.
                if (runCheck.Checked)
                    Installer.LaunchApp(installDir);
                Close();
            };

            btnExit = new OutlineButton("退出");
            // Sits 12 pixels to the left of the Install button, whatever width OutlineButton gives
            // itself.
            btnExit.Location = new Point(btnInstall.Left - 12 - btnExit.Width, 17);
            btnExit.Click += delegate { Close(); };

            Label path = new Label
            {
                Text = "安装位置：" + installDir,
                ForeColor = Ui.Gray,
                Font = new Font("Microsoft YaHei UI", 8.5F),
                AutoSize = true,
                Location = new Point(28, 30)
            };

            footer.Controls.Add(btnInstall);
            footer.Controls.Add(btnFinish);
            footer.Controls.Add(btnExit);
            footer.Controls.Add(path);
            return footer;
        }

        // ------------------------------------------------------------------ pages

        private Panel BuildLicensePage()
        {
            Panel page = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Padding = new Padding(32, 0, 32, 0) };
            Label title = new Label { Text = "许可协议", Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold), ForeColor = Ui.Dark, AutoSize = true, Location = new Point(32, 16) };
            RichTextBox box = new RichTextBox
            {
                Text = LicenseText,
                ReadOnly = true,
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = Color.FromArgb(248, 250, 251),
                Font = new Font("Microsoft YaHei UI", 9F),
                ForeColor = Ui.Body,
                Location = new Point(32, 56),
                Size = new Size(656, 186),
                ScrollBars = RichTextBoxScrollBars.Vertical
            };
            agreeCheck = new CheckBox
            {
                Text = "我已阅读并同意《许可协议》",
                AutoSize = true,
                Location = new Point(32, 256),
                Font = new Font("Microsoft YaHei UI", 9.5F),
                ForeColor = Ui.Dark
            };
            // Ties Install's enabled state directly to the checkbox, so clearing the box again
            // disables Install.
            agreeCheck.CheckedChanged += delegate { btnInstall.Enabled = agreeCheck.Checked; };

            page.Controls.Add(title);
            page.Controls.Add(box);
            page.Controls.Add(agreeCheck);
            return page;
        }

        private Panel BuildInstallPage()
        {
            Panel page = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            Label title = new Label { Text = "正在安装欲盾电脑管家", Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Bold), ForeColor = Ui.Dark, AutoSize = true, Location = new Point(32, 24) };
            lblStep = new Label { Text = "正在准备安装…", ForeColor = Ui.Gray, AutoSize = true, Location = new Point(32, 64) };
            // The fixed size and right alignment keep the percentage's right edge in line with the
            // progress bar's right edge (568 + 120 = 688 = 32 + 656) as the text grows from "0%"
            // to "100%".
            lblPct = new Label { Text = "0%", Font = new Font("Microsoft YaHei UI", 18F, FontStyle.Bold), ForeColor = Ui.Green, AutoSize = false, Size = new Size(120, 40),
                TextAlign = ContentAlignment.MiddleRight, Location = new Point(568, 96) };
            progress = new ProgressCanvas { Location = new Point(32, 152), Size = new Size(656, 18) };
            Label note = new Label { Text = "正在为您安装，请不要关闭此窗口。", ForeColor = Ui.Gray, AutoSize = true, Location = new Point(32, 200) };

            page.Controls.Add(title);
            page.Controls.Add(lblStep);
            page.Controls.Add(lblPct);
            page.Controls.Add(progress);
            page.Controls.Add(note);
            return page;
        }

        private Panel BuildDonePage()
        {
            Panel page = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            CheckCircle check = new CheckCircle { Location = new Point(36, 52) };
            Label done = new Label { Text = "安装完成", Font = new Font("Microsoft YaHei UI", 15F, FontStyle.Bold), ForeColor = Ui.Dark, AutoSize = true, Location = new Point(148, 54) };
            Label info = new Label { Text = "欲盾电脑管家 已成功安装到您的计算机，桌面快捷方式已创建。", ForeColor = Ui.Body, AutoSize = true, Location = new Point(150, 96) };
            Label path = new Label { Text = "安装位置：" + installDir, ForeColor = Ui.Gray, Font = new Font("Microsoft YaHei UI", 8.5F), AutoSize = true, Location = new Point(150, 122) };
            runCheck = new CheckBox
            {
                Text = "立即运行 欲盾电脑管家",
                Checked = true,
                AutoSize = true,
                Location = new Point(150, 158),
                Font = new Font("Microsoft YaHei UI", 9.5F),
                ForeColor = Ui.Dark
            };

            page.Controls.Add(check);
            page.Controls.Add(done);
            page.Controls.Add(info);
            page.Controls.Add(path);
            page.Controls.Add(runCheck);
            return page;
        }

        // ------------------------------------------------------------------ flow

        private void ShowPage(Panel page)
        {
            // Switching pages only changes z-order. All pages stay created and keep their state,
            // such as the agreement tick.
            page.BringToFront();
        }

        private void StartInstall()
        {
            ShowPage(pageInstall);
            // Hiding Install and Exit stops a second install from being started and removes the
            // footer's exit while the worker runs. The title bar's close box is still available.
            btnInstall.Visible = false;
            btnExit.Visible = false;

            // The install runs off the UI thread, so the form keeps painting and responding while
            // progress callbacks arrive.
            Thread t = new Thread(delegate ()
            {
                try
                {
                    // The callback runs on the worker thread, so each update is posted to the UI
                    // thread, and BeginInvoke queues it without waiting. For example, a report of
                    // 42 sets the bar, replaces the step text and shows "42%".
                    Installer.DoInstall(installDir, false, delegate (int pct, string msg)
                    {
                        BeginInvoke((MethodInvoker)delegate
                        {
                            progress.SetProgress(pct);
                            lblStep.Text = msg;
                            lblPct.Text = pct + "%";
                        });
                    });

                    // Reached only if DoInstall returned without throwing. If the form has already
                    // closed, this BeginInvoke throws InvalidOperationException, which lands in
                    // the catch below rather than escaping the thread.
                    BeginInvoke((MethodInvoker)delegate
                    {
                        ShowPage(pageDone);
                        btnFinish.Visible = true;
                    });
                }
                catch (Exception ex)
                {
                    // Any exception from DoInstall ends up here. The error is shown on the UI
                    // thread and the wizard closes, so there is no retry. If the window was closed
                    // mid-install, BeginInvoke throws InvalidOperationException: with no window left
                    // to tell, the worker just ends instead of crashing the process.
                    try
                    {
                        BeginInvoke((MethodInvoker)delegate
                        {
                            MessageBox.Show(this, "安装失败：" + ex.Message, "欲盾电脑管家", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Close();
                        });
                    }
                    catch (InvalidOperationException) { }
                }
            });
            // A background thread does not keep the process alive, so closing the form mid-install
            // lets the application exit instead of waiting for DoInstall to finish.
            t.IsBackground = true;
            t.Start();
        }

        // ------------------------------------------------------------------ content

        private static readonly string LicenseText = new StringBuilder()
            .AppendLine("欲盾电脑管家 软件许可协议")
            .AppendLine()
            .AppendLine("1. 授权范围")
            .AppendLine("   本软件供用户在 Windows 操作系统上免费安装、使用。您可以出于备份目的复制本安装程序，但不得出售或用于商业分发。")
            .AppendLine()
            .AppendLine("2. 知识产权")
            .AppendLine("   欲盾电脑管家及其全部组件（包括但不限于程序代码、界面素材、图标、文档）的知识产权归 ZalleVik 所有，受著作权法及国际条约保护。")
            .AppendLine()
            .AppendLine("3. 数据与隐私")
            .AppendLine("   为提供安全防护能力，本软件会在本机生成运行日志与隔离文件。未经您的明确许可，我们不会收集或上传您的个人数据。")
            .AppendLine()
            .AppendLine("4. 免责声明")
            .AppendLine("   本软件按“现状”提供，不作任何明示或默示的保证。在任何情况下，开发者均不对因使用或无法使用本软件而造成的任何直接或间接损失承担责任。")
            .AppendLine()
            .AppendLine("5. 协议生效")
            .AppendLine("   点击“立即安装”即表示您已仔细阅读并完全接受本协议的全部条款。")
            .AppendLine()
            .AppendLine("Copyright © 2026 ZalleVik. 保留所有权利。")
            .ToString();
    }

    /// <summary>Shown when 欲盾电脑管家 is already installed — explains why install/update is blocked.</summary>
    internal class AlreadyInstalledForm : Form
    {
        /// <summary>
        /// Builds the whole dialog inline with the same header, divider and footer layout as
        /// SetupForm. It holds no state, and its only action is closing.
        /// </summary>
        public AlreadyInstalledForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(560, 380);
            Text = "欲盾电脑管家 安装向导";
            BackColor = Color.White;
            Font = new Font("Microsoft YaHei UI", 9F);
            // As in the wizard, a failed icon extraction leaves the default icon in place.
            try { Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }

            Panel header = new Panel { Dock = DockStyle.Top, Height = 88, BackColor = Color.White };
            header.Paint += delegate(object s, PaintEventArgs e)
            {
                using (Pen divider = new Pen(Ui.Border))
                    e.Graphics.DrawLine(divider, 0, header.Height - 1, header.Width, header.Height - 1);
            };
            BrandShield mark = new BrandShield();
            mark.Location = new Point(28, 16);
            Label title = new Label { Text = "欲盾电脑管家 安装向导", Font = new Font("Microsoft YaHei UI", 14F, FontStyle.Bold), ForeColor = Ui.Dark, AutoSize = true, Location = new Point(102, 18) };
            Label sub = new Label { Text = "版本 1.0.0 · ZalleVik Security", ForeColor = Ui.Gray, AutoSize = true, Location = new Point(104, 52) };
            header.Controls.Add(mark);
            header.Controls.Add(title);
            header.Controls.Add(sub);

            Panel content = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            WarnCircle warn = new WarnCircle { Location = new Point(36, 44) };
            Label msg = new Label { Text = "无法继续安装", Font = new Font("Microsoft YaHei UI", 14F, FontStyle.Bold), ForeColor = Ui.Dark, AutoSize = true, Location = new Point(120, 48) };
            // A MaximumSize height of zero caps the label at 400 pixels wide while AutoSize still
            // grows its height, so the reason text wraps instead of running past the form edge.
            Label reason = new Label { Text = "计算机上已有欲盾电脑管家，安装程序无法进行", Font = new Font("Microsoft YaHei UI", 10.5F), ForeColor = Color.FromArgb(35, 40, 45), AutoSize = true, MaximumSize = new Size(400, 0), Location = new Point(122, 88) };
            Label hint = new Label { Text = "如需重新安装，请先卸载现有版本后再运行本安装程序。", ForeColor = Ui.Gray, AutoSize = true, Location = new Point(122, 132) };
            content.Controls.Add(warn);
            content.Controls.Add(msg);
            content.Controls.Add(reason);
            content.Controls.Add(hint);

            Panel footer = new Panel { Dock = DockStyle.Bottom, Height = 76, BackColor = Color.White };
            footer.Paint += delegate(object s, PaintEventArgs e)
            {
                using (Pen divider = new Pen(Ui.Border))
                    e.Graphics.DrawLine(divider, 0, 0, footer.Width, 0);
            };
            OutlineButton close = new OutlineButton("关闭") { Size = new Size(110, 42) };
            // Same right alignment as the wizard's buttons: 560 - 28 - 110 = 422.
            close.Location = new Point(ClientSize.Width - 28 - close.Width, 17);
            close.Click += delegate { Close(); };
            footer.Controls.Add(close);

            // Added in the same content, footer, header order as SetupForm, so docking gives
            // header the top, footer the bottom and content the rest.
            Controls.Add(content);
            Controls.Add(footer);
            Controls.Add(header);
        }
    }

    /// <summary>
    /// Ten entries, each pairing a numbered data name with a relative path. The executable comes
    /// first, then the three WebView2 files, then the web app's page, stylesheet and four scripts
    /// under the app folder.
    /// </summary>
    internal static class PayloadManifest
    {
        public static readonly Payload[] Items = new[]
        {
            new Payload("p0.dat", "YuDun.exe"),
            new Payload("p1.dat", "Microsoft.Web.WebView2.Core.dll"),
            new Payload("p2.dat", "Microsoft.Web.WebView2.WinForms.dll"),
            new Payload("p3.dat", "WebView2Loader.dll"),
            new Payload("p4.dat", "app\\index.html"),
            new Payload("p5.dat", "app\\css\\styles.css"),
            new Payload("p6.dat", "app\\js\\app.js"),
            new Payload("p7.dat", "app\\js\\cloud.js"),
            new Payload("p8.dat", "app\\js\\engine.js"),
            new Payload("p9.dat", "app\\js\\signatures.js"),
        };
    }
}
