/*
 * Borderless, non-resizable window whose template shows only its content.
 */
namespace JalleRen.Controls.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Shell;

    public class WindowChromeTransparentWindow : Window
    {
        public WindowChromeTransparentWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            // CaptionHeight 0 leaves no draggable caption area, and a glass thickness of -1
            // spreads the frame over the whole window.
            WindowChrome.SetWindowChrome(this,
                new WindowChrome { CaptionHeight = 0, GlassFrameThickness = new Thickness(-1) });
            Template = new ControlTemplate { TargetType = typeof(Window), VisualTree = new FrameworkElementFactory(typeof(ContentPresenter)) };
        }
    }
}
