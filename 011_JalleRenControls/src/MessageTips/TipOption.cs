using System.Windows;
using System.Windows.Media;

namespace JalleRen.Controls.MessageTips
{
    /// <summary>
    /// 提示框的各项配置
    /// </summary>
    public class TipOption
    {
        /// <summary>
        /// 提示框显示时间，单位：毫秒。显示时间 &lt;= 0 时，需要手动关闭
        /// </summary>
        public double Time { get; set; }  
        
        /// <summary>
        /// 提示框内部大小
        /// </summary>
        public TipSize Size { get; set; }

        /// <summary>
        /// 提示框内部宽度
        /// </summary>
        public double Width
        {
            // Without a size the tip reports zero width, so centring then uses the container's
            // midpoint.
            get
            {
                if (this.Size != null)
                {
                    return this.Size.Width;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 提示框内部高度
        /// </summary>
        public double Height
        {
            get
            {
                if (this.Size != null)
                {
                    return this.Size.Height;
                }
                else
                {
                    return 0;
                }
            }
        }


        /// <summary>
        /// 带阴影的窗口总宽度
        /// </summary>
        public double WindowWidth
        {
            // Adds the shadow blur radius so the shadow drawn around the inner border is not
            // clipped. For example, an inner width of 200 gives a window width of 205.
            get
            {
                if (Size != null)
                {
                    return Size.Width + BlurRadius;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 带阴影的窗口总高度
        /// </summary>
        public double WindowHeight
        {
            get
            {
                if (Size != null)
                {
                    return Size.Height + BlurRadius;
                }
                else
                {
                    return 0;
                }
            }
        }


        /// <summary>
        /// 圆角
        /// </summary>
        public CornerRadius CornerRadius { get; set; }

        /// <summary>
        /// 背景色
        /// </summary>
        public Brush Background { get; set; }

        /// <summary>
        /// 前景色
        /// </summary>
        public Brush Foreground { get; set; }

        /// <summary>
        /// 提示文本
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 字号
        /// </summary>
        public double FontSize { get; set; }

        /// <summary>
        /// 图标，在界面中是一个 Border，图标即是它的 Child
        /// </summary>
        public UIElement IconElement { get; set; }

        /// <summary>
        /// 是否显示关闭按钮
        /// </summary>
        public bool IsShowCloseButton { get; set; }

        /// <summary>
        /// 是否根据文字长度自动宽度
        /// </summary>
        public bool IsAutoWidth { get; set; }

        /// <summary>
        /// 提示窗口阴影模糊半径。带阴影的窗口总宽度 =  内部窗口宽度 + 阴影模糊半径
        /// </summary>
        public int BlurRadius { get; } = 5;
    }

    /// <summary>
    /// 提示框内部大小
    /// </summary>
    public class TipSize
    {
        /// <summary>
        /// The values are the inner size of the tip, without the shadow.
        /// </summary>
        public TipSize(double Width, double Height) { this.Width = Width; this.Height = Height; }

        /// <summary>
        /// 宽
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// 高
        /// </summary>
        public double Height { get; set; }

    }
}
