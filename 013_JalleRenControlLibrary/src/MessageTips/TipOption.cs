/*
 * Settings object that a TipWindow uses as its DataContext: text, colours, font size, icon,
 * close-button and auto-width flags, auto-close time and size. Width and Height read through Size
 * and return 0 while Size is null.
 */
using System.Windows;
using System.Windows.Media;

namespace JalleRenControlLibrary.MessageTips
{
    public class TipOption
    {
        /// <summary>
        /// Milliseconds. TipWindow starts its close timer only when this is above 0.
        /// </summary>
        public double Time { get; set; } //自动关闭时间
        public int BlurRadius { get; } = 5;
        public TipSize Size { get; set; } //窗口宽高
        public double Width
        {
            get
            {
                return Size == null ? 0 : Size.Width;
            }
        }

        public double Height
        {
            get
            {
                return Size == null ? 0 : Size.Height;
            }
        }

        /// <summary>
        /// Adds BlurRadius (5) to the width, so a 200-wide tip gives 205. Like Width, it returns 0
        /// while Size is null.
        /// </summary>
        public double WindowWidth
        {
            get
            {
                return Size == null ? 0 : Size.Width + BlurRadius;
            }
        }

        public double WindowHeight
        {
            get
            {
                return Size == null ? 0 : Size.Height + BlurRadius;
            }
        }
        public CornerRadius CornerRadius { get; set; } //圆角

        public Brush Background { get; set; } //背景

        public Brush Foreground { get; set; } //文字颜色

        public string Text { get; set; } //文本内容

        public double FontSize { get; set; } //字号

        public UIElement IconElement { get; set; } //图标

        public bool IsShowCloseButton { get; set; } //是否显示关闭按钮

        public bool IsAutoWidth { get; set; } //是否自动计算宽度

    }
}
