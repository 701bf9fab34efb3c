/*
 * Extends Button with dependency properties for two vector-image sources, an optional tint colour,
 * an image size, a two-value state, a corner radius and a checked flag. The class reads none of
 * these values itself; it only stores them for styles, templates and bindings to use. Because the
 * static constructor overrides the default style key, WPF looks up a style keyed by SVGButton
 * rather than Button's.
 */
namespace JalleRen.Controls.Controls
{
    using System;

    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    ///  使用矢量图的按键
    /// </summary>
    public class SVGButton : Button
    {
        /// <summary>
        /// Source for the first state; it and the second source below both default to null.
        /// </summary>
        public static readonly DependencyProperty SVGSource1Property = DependencyProperty.Register("SVGSource1", typeof( String),
            typeof(SVGButton), new PropertyMetadata(null));

        public static readonly DependencyProperty SVGSource2Property = DependencyProperty.Register("SVGSource2", typeof(String),
            typeof(SVGButton), new PropertyMetadata(null));

        /// <summary>
        /// Nullable with a null default, so an unset colour stays distinct from default(Color),
        /// which is transparent black.
        /// </summary>
        public static readonly DependencyProperty SVGColorProperty = DependencyProperty.Register("SVGColor", typeof(System.Windows.Media.Color?), typeof(SVGButton), new PropertyMetadata(null));

        /// <summary>
        /// Width and height both default to 0.0, and nothing here substitutes another size when
        /// they are left unset.
        /// </summary>
        public static readonly DependencyProperty SVGWidthProperty = DependencyProperty.Register("SVGWidth", typeof(Double), typeof(SVGButton), new PropertyMetadata(0.0));

        public static readonly DependencyProperty SVGHeightProperty = DependencyProperty.Register("SVGHeight", typeof(Double), typeof(SVGButton), new PropertyMetadata(0.0));

        /// <summary>
        /// State starts as State1, and nothing in this class switches it on click.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(SVGButtonState), typeof(SVGButton), new PropertyMetadata(SVGButtonState.State1));
        /// <summary>
        /// Registered without metadata, so the default is default(CornerRadius), with all four
        /// corners at 0.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(SVGButton));
        /// <summary>
        /// Button does not toggle on click, so this flag changes only when something sets it, such
        /// as code or a binding.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(Boolean), typeof(SVGButton), new PropertyMetadata(false));

        static SVGButton()
        {
            // Without this override the control would pick up Button's default style instead of
            // one keyed by SVGButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SVGButton), new FrameworkPropertyMetadata(typeof(SVGButton)));
        }

        /// <summary>
        /// 按钮状态1的SVG文件位置
        /// </summary>
        public string SVGSource1
        {
            get => (String)this.GetValue(SVGSource1Property);
            set => this.SetValue(SVGSource1Property, value);
        }

        /// <summary>
        /// 按钮状态2的SVG文件位置
        /// </summary>
        public string SVGSource2
        {
            get => (String)this.GetValue(SVGSource2Property);
            set => this.SetValue(SVGSource2Property, value);
        }
        
        public System.Windows.Media.Color? SVGColor {
            get => (System.Windows.Media.Color?)this.GetValue(SVGColorProperty);
            set => this.SetValue(SVGColorProperty, value);
        }

        /// <summary>
        /// SVG图片的宽度
        /// </summary>
        public double SVGWidth
        {
            get => (Double)this.GetValue(SVGWidthProperty);
            set => this.SetValue(SVGWidthProperty, value);
        }

        /// <summary>
        /// SVG图片的高度
        /// </summary>
        public double SVGHeight
        {
            get => (Double)this.GetValue(SVGHeightProperty);
            set => this.SetValue(SVGHeightProperty, value);
        }

        /// <summary>
        /// 按钮状态1，0为状态1，1为状态2
        /// </summary>
        public SVGButtonState State
        {
            get => (SVGButtonState)this.GetValue(StateProperty);
            set => this.SetValue(StateProperty, value);
        }

        /// <summary>
        /// 边角弧度
        /// </summary>
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)this.GetValue(CornerRadiusProperty);
            set => this.SetValue(CornerRadiusProperty, value);
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get => (Boolean)this.GetValue(IsCheckedProperty);
            set => this.SetValue(IsCheckedProperty, value);
        }
    }
}
