/*
 * Sets up a WinForms form to host a WPF element: no border, centred on screen, hidden from the
 * taskbar, the given client size in pixels, and the element filling the form through an
 * ElementHost.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace PowerPointAddIn.Windows
{
    /// <summary>
    /// 窗体承载 WPF 界面：无边框、屏幕居中、不在任务栏显示
    /// </summary>
    internal static class FormHost
    {
        public static void Init(Form form, System.Windows.UIElement child, int width, int height)
        {
            form.FormBorderStyle = FormBorderStyle.None;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.ShowInTaskbar = false;
            form.ClientSize = new Size(width, height);
            form.Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = child });
        }
    }
}
