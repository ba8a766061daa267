// Stand-in for YuDun.exe, the installed app, which is not part of this project: a window that
// shows the folder it runs from, so that the wizard's 立即运行 can be seen to start it.
using System;
using System.Windows.Forms;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        Form form = new Form { Text = "欲盾电脑管家", Width = 480, Height = 160 };
        form.Controls.Add(new Label { Text = Environment.CurrentDirectory, Dock = DockStyle.Fill });
        Application.Run(form);
    }
}
