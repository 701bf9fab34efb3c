/*
 * Warning variant of the tip options. Both constructors forward every argument to DefaultOptions,
 * one with a TipSize and one without. Once the base constructor has run, each sets the icon to
 * IconElements.Warning.
 */
using System.Windows;

namespace JalleRenControlLibrary.MessageTips
{
    /// <summary>
    /// 警告提示窗口配置
    /// </summary>
    public class WarningWindowOptions : DefaultOptions
    {

        public WarningWindowOptions(string text, Theme theme = MessageTips.Theme.LIGHT, double time = 2500, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, theme, time, isShowCloseButton, isAutoWidth)
        {
            this.IconElement = IconElements.Warning;
        }

        public WarningWindowOptions(string text, TipSize size, 
            Theme theme = MessageTips.Theme.LIGHT, double time = 2500, bool isShowCloseButton = false, bool isAutoWidth = true):base(text,size,theme,time,isShowCloseButton,isAutoWidth)
        {
            this.IconElement = IconElements.Warning;
        }

    }
}
