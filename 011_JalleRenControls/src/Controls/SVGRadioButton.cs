/*
 * Extends RadioButton with a vector-image source, an optional tint colour, an image size and an
 * IsLast flag, all stored as dependency properties that the class does not read itself. Unlike
 * SVGButton it keeps RadioButton's default style key, so its look comes from RadioButton's style
 * unless a style is applied explicitly.
 */
namespace JalleRen.Controls.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class SVGRadioButton : RadioButton
    {
        public static readonly DependencyProperty SVGSourceProperty = DependencyProperty.Register("SVGSource", typeof(String), typeof(SVGRadioButton), new PropertyMetadata(null));

        /// <summary>
        /// Null by default, keeping an unset colour apart from default(Color).
        /// </summary>
        public static readonly DependencyProperty SVGColorProperty = DependencyProperty.Register("SVGColor", typeof(System.Windows.Media.Color?), typeof(SVGRadioButton), new PropertyMetadata(null));

        /// <summary>
        /// Both size properties start at 0.0.
        /// </summary>
        public static readonly DependencyProperty SVGWidthProperty = DependencyProperty.Register("SVGWidth", typeof(Double), typeof(SVGRadioButton), new PropertyMetadata(0.0));

        public static readonly DependencyProperty SVGHeightProperty = DependencyProperty.Register("SVGHeight", typeof(Double), typeof(SVGRadioButton), new PropertyMetadata(0.0));

        public string SVGSource
        {
            get => (String)this.GetValue(SVGSourceProperty);
            set => this.SetValue(SVGSourceProperty, value);
        }

        public System.Windows.Media.Color? SVGColor
        {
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
        /// Defaults to false, and nothing in this class sets it, so whoever creates the buttons
        /// decides which one has it.
        /// </summary>
        public static readonly DependencyProperty IsLastProperty = DependencyProperty.Register("IsLast", typeof(Boolean), typeof(SVGRadioButton), new PropertyMetadata(default(Boolean)));

        public bool IsLast
        {
            get => (Boolean)this.GetValue(IsLastProperty);
            set => this.SetValue(IsLastProperty, value);
        }



    }
}
