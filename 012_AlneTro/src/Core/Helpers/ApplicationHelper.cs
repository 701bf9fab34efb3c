/*
 * Returns the window that serves as main window: MainWindow.Inst in lecture mode, otherwise
 * NewMainWindow.Inst.
 */
using System.Windows;

namespace AlneTro.Core.Helpers
{
    public  static class ApplicationHelper
    {
        /// <summary>
        /// 获取当前正确的主窗口
        /// </summary>
        /// <returns></returns>
        public static  Window GetCurrMainWindow()
        {
            Window win = MainWindow.Inst;
            if (!App.IsLecture)
            {
                win = NewMainWindow.Inst;
            }
            return win;
        }
    }
}
