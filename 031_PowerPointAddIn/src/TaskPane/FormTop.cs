/*
 * Makes shown forms owned by the window handle cached in ThreadCache. Handle reads that value anew
 * on each access, so each Show call uses the window current at that moment.
 */
using System;
using System.Windows.Forms;

namespace PowerPointAddIn.TaskPane
{
    /// <summary>
    /// 以当前 PowerPoint 窗口为所有者显示窗体，使窗体浮在 PowerPoint 之上
    /// </summary>
    public class FormTop : IWin32Window
    {
        public IntPtr Handle => new IntPtr(ThreadCache.CurActiveWindowHwnd);

        public void Show(Form form)
        {
            form.Show(this);
        }

        public DialogResult ShowDialog(Form form)
        {
            return form.ShowDialog(this);
        }
    }
}
