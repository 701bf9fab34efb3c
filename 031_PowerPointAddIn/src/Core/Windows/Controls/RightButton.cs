/*
 * RadioButton subclass that carries text, an index, an icon and a Select flag as dependency
 * properties for its theme template, with the default style keyed to this type.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls ;

namespace PowerPointAddIn.Core.Windows.Controls
{
    public class RightButton : RadioButton
	{ 
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(RightButton));
		public static readonly DependencyProperty IndexProperty = DependencyProperty.Register("Index", typeof(int), typeof(RightButton));
		public static readonly DependencyProperty IconImageProperty = DependencyProperty.Register("IconImage", typeof(ImageSource), typeof(RightButton));
		/// <summary>
		/// Separate from the inherited IsChecked; nothing here links the two.
		/// </summary>
		public static readonly DependencyProperty SelectProperty = DependencyProperty.Register("Select", typeof(bool), typeof(RightButton));
		static RightButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(RightButton), new FrameworkPropertyMetadata(typeof(RightButton)));
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		public int Index
		{
			get { return (int)GetValue(IndexProperty); }
			set { SetValue(IndexProperty, value); }
		}
		public ImageSource IconImage
		{
			get { return (ImageSource)GetValue(IconImageProperty); }
			set { SetValue(IconImageProperty, value); }
		}
		public bool Select
		{
			get { return (bool)GetValue(SelectProperty); }
			set { SetValue(SelectProperty, value); }
		}

		/// <summary>
		/// A plain computed property, not a dependency property, so bindings to it get no change
		/// notification when IconImage changes.
		/// </summary>
		public bool IsShowIcon => IconImage != null;
    }
 
}
