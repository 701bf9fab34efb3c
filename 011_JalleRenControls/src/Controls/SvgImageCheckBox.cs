/*
 * CheckBox with two SVG source strings, one for the normal look and one for the checked look, kept
 * as dependency properties for a default style that WPF looks up by this type's key.
 */
namespace JalleRen.Controls.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// 使用矢量图的 CheckBox
    /// </summary>
    public class SvgImageCheckBox : CheckBox
    {
        /// <summary>
        /// 普通状态Svg
        /// </summary>
        public static DependencyProperty SvgSourceProperty;

        /// <summary>
        /// 选中状态Svg
        /// </summary>
        public static DependencyProperty CheckedSvgSourceProperty;

        /// <summary>
        /// 普通状态Svg
        /// </summary>
        public string SvgSource
        {
            get => (string) GetValue(SvgSourceProperty);

            set => SetValue(SvgSourceProperty, value);
        }

        /// <summary>
        /// 选中状态Svg
        /// </summary>
        public string CheckedSvgSource
        {
            get => (string)GetValue(CheckedSvgSourceProperty);

            set => SetValue(CheckedSvgSourceProperty, value);
        }

        /// <summary>
        /// The static constructor runs before any instance is created or static member is used, so
        /// both properties are registered before the accessors read them; neither has metadata, so
        /// both default to null.
        /// </summary>
        static SvgImageCheckBox()
        {
            SvgSourceProperty = DependencyProperty.Register("SvgSource", typeof(string), typeof(SvgImageCheckBox));
            CheckedSvgSourceProperty = DependencyProperty.Register("CheckedSvgSource", typeof(string), typeof(SvgImageCheckBox));
            DefaultStyleKeyProperty.OverrideMetadata(typeof (SvgImageCheckBox),
                new FrameworkPropertyMetadata(typeof (SvgImageCheckBox)));
        }
    }
}
