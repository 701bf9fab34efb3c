using System.Windows.Controls;

namespace Lecture.Update.Controls
{
    /// <summary>
    /// 确认窗口的圆角按钮。
    /// </summary>
    public class RoundCheckableButton : Button
    {
    }
}
