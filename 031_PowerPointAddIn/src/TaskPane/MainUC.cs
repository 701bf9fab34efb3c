/*
 * Hosts the WPF MainUcWpf inside a WinForms UserControl through a docked ElementHost, so a task
 * pane can show it.
 */
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace PowerPointAddIn.TaskPane
{
    /// <summary>
    /// 任务窗格的控件：承载 WPF 的 MainUcWpf
    /// </summary>
    public class MainUC : UserControl
    {
        public MainUcWpf mainUC_Wpf;

        public MainUC()
        {
            this.mainUC_Wpf = new MainUcWpf();
            this.Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = this.mainUC_Wpf });
        }
    }
}
