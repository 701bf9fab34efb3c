/*
 * Radio button carrying a BrushSize value for its style to use; the static constructor points WPF
 * at a default style keyed by SZRadioButton instead of RadioButton's.
 */
namespace JalleRen.Controls.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// 设用带有照定义大小画笔的单选按钮
    /// </summary>
    public class SZRadioButton : RadioButton
    {
        /// <summary>
        /// Identifies the <see cref="BrushSize"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BrushSizeProperty =
            DependencyProperty.Register("BrushSize", typeof(double), typeof(SZRadioButton),
                new PropertyMetadata());


        /// <summary>
        /// 初始化 <see cref="SZRadioButton"/> class.
        /// </summary>
        static SZRadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SZRadioButton),
                new FrameworkPropertyMetadata(typeof(SZRadioButton)));
        }

        public double BrushSize
        {
            get => (double)this.GetValue(BrushSizeProperty);
            set => this.SetValue(BrushSizeProperty, value);
        }
    }
}
