/*
 * Holds the settings for one message tip: text, theme, display time, size, corner radius, font
 * size, close button and auto width. Each subclass constructor runs a base constructor first and
 * then assigns its own icon, so IconElement is set only after the shared fields are filled.
 * GetOptions is the exit point: it copies every setting into a new TipOption, looking up the two
 * colour brushes by Theme through Backgrounds and Foregrounds. A caller builds an options object,
 * can adjust its properties, then calls GetOptions.
 */
using System.Windows;
using System.Windows.Media;

namespace JalleRen.Controls.MessageTips
{
    /// <summary>
    /// Base for the per-kind tip settings. Subclasses choose the icon, and GetOptions copies the
    /// settings into a TipOption.
    /// </summary>
    public abstract class DefaultOptions
    {
        /// <summary>
        /// Starts as the shared DefaultBackground brush, which is the same instance as
        /// Backgrounds.Light.
        /// </summary>
        public Brush Background { get; set; } = DefaultBackground;

        public Brush Foreground { get; set; } = DefaultForeground;

        /// <summary>
        /// A uniform radius of 5 on all four corners.
        /// </summary>
        public CornerRadius CornerRadius { get; set; } = new CornerRadius(5);

        public double FontSize { get; set; } = 14;

        public double Time { get; set; } = TIME;

        /// <summary>
        /// Only the constructor that takes a TipSize replaces this default.
        /// </summary>
        public TipSize Size { get; set; } = Sizes.Small;

        /// <summary>
        /// With LIGHT as the default, a tip made without a theme gets the white background of
        /// Backgrounds.Light and the grey #666666 text of Foregrounds.Light.
        /// </summary>
        public const Theme THEME = JalleRen.Controls.MessageTips.Theme.LIGHT;
        /// <summary>
        /// Used as default parameter values, so they must stay compile-time constants.
        /// </summary>
        public const double TIME = 2500;

        /// <summary>
        /// This constructor leaves Size at its default, Sizes.Small.
        /// </summary>
        public DefaultOptions(string text, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true)
        {
            // Text is stored as given, with no check for null or empty.
            Text = text;
            this.Theme = theme;
            Time = time;
            IsShowCloseButton = isShowCloseButton;
            this.IsAutoWidth = isAutoWidth;
        }

        /// <summary>
        /// This constructor does not chain to the other one, so a field added to one constructor
        /// must also be added here.
        /// </summary>
        public DefaultOptions(string text, TipSize size, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true)
        {
            Text = text;
            Size = size;
            this.Theme = theme;
            Time = time;
            IsShowCloseButton = isShowCloseButton;
            this.IsAutoWidth = isAutoWidth;
        }

        /// <summary>
        /// Theme is read again on each GetOptions call, so changing it after construction changes
        /// the colours of later TipOptions. A loading icon built from the constructor's theme
        /// argument is not rebuilt.
        /// </summary>
        public Theme Theme { get; set; }

        public string Text { get; set; }

        public bool IsShowCloseButton { get; set; }

        public bool IsAutoWidth { get; set; }

        /// <summary>
        /// Also the fallback that Backgrounds.GetBackground returns for a Theme value it does not
        /// handle. DefaultForeground plays the same part in Foregrounds.GetForeground.
        /// </summary>
        public static Brush DefaultBackground { get; } = Backgrounds.Light;
        public static Brush DefaultForeground { get; } = Foregrounds.Dark;

        /// <summary>
        /// Subclass constructors fill this after the base constructor has run.
        /// NoneIconTipWindowOptions leaves it null.
        /// </summary>
        public UIElement IconElement { get; set; }

        /// <summary>
        /// Colours are taken from Theme each time this is called. The same IconElement instance
        /// goes into every TipOption returned, and it can sit in only one visual tree at a time.
        /// </summary>
        public TipOption GetOptions()
        {
            // For example, with Theme DRAK the TipOption gets Backgrounds.Dark (black at alpha
            // 0x99) and Foregrounds.Dark (white). Every other field is copied as it is.
            return new TipOption
            {
                Background = Backgrounds.GetBackground(this.Theme),
                CornerRadius = CornerRadius,
                FontSize = FontSize,
                Foreground = Foregrounds.GetForeground(this.Theme),
                Text = Text,
                Time = Time,
                Size = Size,
                IconElement = IconElement,
                IsShowCloseButton = IsShowCloseButton,
                IsAutoWidth = IsAutoWidth
            };
        }

    }

    /// <summary>
    /// 信息的默认选项。
    /// </summary>
    public class InfoWindowOptions : DefaultOptions
    {
        /// <summary>
        /// IconElements.Info builds a new CustomSVGImage on every read, so each InfoWindowOptions
        /// instance owns a separate icon.
        /// </summary>
        public InfoWindowOptions(string text, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, theme, time, isShowCloseButton, isAutoWidth)
        {
            IconElement = IconElements.Info;
        }

        public InfoWindowOptions(string text, TipSize size, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, size, theme, time, isShowCloseButton, isAutoWidth)
        {
            IconElement = IconElements.Info;
        }
    }

    /// <summary>
    /// Same pattern as the info options, with the icon from IconElements.Error.
    /// </summary>
    public class ErrorWindowOptions : DefaultOptions
    {
        public ErrorWindowOptions(string text, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, theme, time, isShowCloseButton, isAutoWidth)
        {
            IconElement = IconElements.Error;
        }

        public ErrorWindowOptions(string text, TipSize size, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, size, theme, time, isShowCloseButton, isAutoWidth)
        {
            IconElement = IconElements.Error;
        }
    }

    /// <summary>
    /// 成功提示的默认选项。
    /// </summary>
    public class SuccessWindowOptions : DefaultOptions
    {
        public SuccessWindowOptions(string text, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, theme, time, isShowCloseButton, isAutoWidth)
        {
            IconElement = IconElements.Success;
        }

        public SuccessWindowOptions(string text, TipSize size, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, size, theme, time, isShowCloseButton, isAutoWidth)
        {
            IconElement = IconElements.Success;
        }
    }

    /// <summary>
    /// 问题提示的默认选项。
    /// </summary>
    public class QuestionWindowOptions : DefaultOptions
    {
        public QuestionWindowOptions(string text, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, theme, time, isShowCloseButton, isAutoWidth)
        {
            IconElement = IconElements.Question;
        }

        public QuestionWindowOptions(string text, TipSize size, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, size, theme, time, isShowCloseButton, isAutoWidth)
        {
            IconElement = IconElements.Question;
        }
    }

    /// <summary>
    /// Time still defaults to TIME, so a loading tip is timed like the others unless the caller
    /// passes a time.
    /// </summary>
    public class LoadingWindowOptions : DefaultOptions
    {
        public LoadingWindowOptions(string text, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, theme, time, isShowCloseButton, isAutoWidth)
        {
            // Builds its own animated image for each options instance.
            IconElement = IconElements.GetLoadingIconElement(theme);
        }

        /// <summary>
        /// The theme argument is passed to GetLoadingIconElement once, here. A later change to
        /// Theme does not reach the icon.
        /// </summary>
        public LoadingWindowOptions(string text, TipSize size, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, size, theme, time, isShowCloseButton, isAutoWidth)
        {
            IconElement = IconElements.GetLoadingIconElement(theme);
        }
    }

    /// <summary>
    /// Always passes false and true to the base constructor. The isShowCloseButton and isAutoWidth
    /// arguments have no effect.
    /// </summary>
    public class NoneIconTipWindowOptions : DefaultOptions
    {
        public NoneIconTipWindowOptions(string text, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, theme, time, false, true)
        {
            // The base constructors never assign IconElement, so it stays null, and the TipOption
            // from GetOptions carries a null IconElement.
            IconElement = null;
        }

        public NoneIconTipWindowOptions(string text, TipSize size, Theme theme = THEME, double time = TIME, bool isShowCloseButton = false, bool isAutoWidth = true) : base(text, size, theme, time, false, true)
        {
            IconElement = null;
        }
    }
}
