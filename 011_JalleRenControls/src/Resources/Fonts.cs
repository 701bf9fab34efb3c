using System.Windows;
using System.Windows.Media;

namespace JalleRen.Controls.Resources
{
    /// <summary>
    /// 程序字体
    /// </summary>
    public static class Fonts
    {
        /// <summary>
        /// 阿里巴巴普惠体：按字体名取系统里装的，没有时退回系统界面字体（不带字体文件）
        /// </summary>
        public static class AlibabaPuHuiTiFontStyle
        {
            /// <summary>
            /// A comma list is a fallback chain: WPF uses the first family in it that is installed.
            /// </summary>
            public static readonly FontFamily FontFamily = new FontFamily("Alibaba PuHuiTi, " + SystemFonts.MessageFontFamily.Source);

            /// <summary>
            /// 设为所有窗口的默认字体，窗口里的元素随之继承；只能在第一个窗口建立前调用一次
            /// </summary>
            public static void SetGlobal()
            {
                // A second call throws, because Window's metadata for this property can be
                // overridden only once.
                Window.FontFamilyProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata(FontFamily, FrameworkPropertyMetadataOptions.Inherits));
            }
        }
    }
}
