/*
 * Options for a warning tip: both constructors pass through to the base overloads, with and
 * without a size, and then set the warning icon.
 */
using System.Windows;

namespace JalleRen.Controls.MessageTips
{
    /// <summary>
    /// 警告提示
    /// </summary>
    public class WarningWindowOptions : DefaultOptions
    {
        public WarningWindowOptions(string text, Theme theme = Theme.LIGHT, double time = 2500, bool isShowCloseButton = false,bool isAutoWidth = true)
            : base(text, theme, time, isShowCloseButton, isAutoWidth)
        {
            IconElement = IconElements.Warning;
        }

        public WarningWindowOptions(string text, TipSize size, Theme theme = Theme.LIGHT, double time = 2500, bool isShowCloseButton = false,bool isAutoWidth = true)
            : base(text, size, theme, time, isShowCloseButton, isAutoWidth)
        {
            IconElement = IconElements.Warning;
        }
    }
}
