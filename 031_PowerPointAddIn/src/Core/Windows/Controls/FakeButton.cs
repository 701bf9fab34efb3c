/*
 * WPF Button with an optional checked state and icon properties for its themed template. IsChecked
 * is readable and writable only while Checkable is true. A change to it raises bubbling Checked or
 * Unchecked routed events, and a click toggles it when Autocheck is also set. URI strings set on
 * IconImageUri and IconImageUri1 are loaded into BitmapImages stored in IconImage and IconImage1.
 * When IsRound is set, the button is clipped to an ellipse sized at load time. The static
 * constructor keys the default style to this type, so a theme style supplies the visuals.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PowerPointAddIn.Core.Windows.Controls
{
	public class FakeButton : Button
	{
		/// <summary>
		/// Both events bubble, so a container can handle them from any FakeButton beneath it.
		/// </summary>
		public static readonly RoutedEvent CheckedEvent = EventManager.RegisterRoutedEvent("Checked",
			RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FakeButton));

		public static readonly RoutedEvent UncheckedEvent = EventManager.RegisterRoutedEvent("Unchecked",
			RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FakeButton));

		/// <summary>
		/// Defaults to false and binds two-way by default. The change callback raises the routed
		/// events, so a value arriving through a binding or SetValue also raises them.
		/// </summary>
		public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked",
			typeof(bool), typeof(FakeButton), new FrameworkPropertyMetadata(false,
				FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal,
				OnIsCheckedChanged));

		/// <summary>
		/// Turns a string into the IconImage bitmap. A null or empty string clears IconImage back
		/// to its default. Otherwise the string becomes a relative or absolute Uri, and a bad URI
		/// or a failed image load throws out of the property set.
		/// </summary>
		public static readonly DependencyProperty IconImageUriProperty = DependencyProperty.Register("IconImageUri",
			typeof(string), typeof(FakeButton), new UIPropertyMetadata(string.Empty, (o, e) =>
			{
				try
				{
					if (string.IsNullOrEmpty((string) e.NewValue))
					{
						((FakeButton) o).ClearValue(IconImageProperty);
						return;
					}
					var uri = new Uri((string) e.NewValue, UriKind.RelativeOrAbsolute);
					// A Uri constructor never returns null, so this branch always runs when
					// construction succeeds.
					if (uri!=null)
					{
						var fakeButton = o as FakeButton;
						var iconImage=new BitmapImage(uri);
						fakeButton.SetValue(IconImageProperty, iconImage );
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}
				
			}));
		/// <summary>
		/// Nullable so that null can stand for no colour; null is the default.
		/// </summary>
		public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color",
				typeof(Color?), typeof(FakeButton), new PropertyMetadata(null));
		public static readonly DependencyProperty IconImageProperty = DependencyProperty.Register("IconImage",
				typeof(ImageSource), typeof(FakeButton));
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
			typeof(string), typeof(FakeButton));

		public static readonly DependencyProperty Text1Property = DependencyProperty.Register("Text1",
			typeof(string), typeof(FakeButton));

		/// <summary>
		/// Defaults to false, so a new button reports IsChecked as false and ignores writes through
		/// the CLR setter until this is enabled.
		/// </summary>
		public static readonly DependencyProperty CheckableProperty = DependencyProperty.Register("Checkable",
			typeof(bool), typeof(FakeButton), new FrameworkPropertyMetadata(false,
				FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal));

		/// <summary>
		/// Defaults to true, so a checkable button toggles on click unless this is turned off.
		/// </summary>
		public static readonly DependencyProperty AutocheckProperty = DependencyProperty.Register("Autocheck",
			typeof(bool), typeof(FakeButton), new FrameworkPropertyMetadata(true,
				FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal));

		/// <summary>
		/// Defaults to true, so every button is clipped round on Loaded unless this is set to
		/// false.
		/// </summary>
		public static readonly DependencyProperty IsRoundProperty = DependencyProperty.Register("IsRound",
			typeof(bool), typeof(FakeButton), new FrameworkPropertyMetadata(true,
				FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal));
		/// <summary>
		/// Same loading as IconImageUri but into IconImage1, with no branch for an empty string:
		/// every new value goes straight to the Uri constructor.
		/// </summary>
		public static readonly DependencyProperty IconImageUri1Property = DependencyProperty.Register("IconImageUri1",
			typeof(string), typeof(FakeButton), new UIPropertyMetadata(string.Empty, (o, e) =>
			{
				try
				{
					var uri = new Uri((string)e.NewValue, UriKind.RelativeOrAbsolute);
					if (uri != null)
					{
						var fakeButton = o as FakeButton;
						var iconImage = new BitmapImage(uri);
						fakeButton.SetValue(IconImage1Property, iconImage);
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}

			}));
		public static readonly DependencyProperty IconImage1Property = DependencyProperty.Register("IconImage1",
				typeof(ImageSource), typeof(FakeButton));
		public static readonly DependencyProperty ExtendStatusProperty = DependencyProperty.Register("ExtendStatus",
			typeof(string), typeof(FakeButton));

		/// <summary>
		/// No metadata is given, so this and ImageHeight default to 0.0.
		/// </summary>
		public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth",
			typeof(double), typeof(FakeButton));

		public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight",
			typeof(double), typeof(FakeButton));
		static FakeButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(FakeButton), new FrameworkPropertyMetadata(typeof(FakeButton)));
		}
		public FakeButton()
			: base()
		{
            this.Loaded += FakeButton_Loaded;
		}

        /// <summary>
        /// The clip uses ActualWidth and ActualHeight at load time and is not updated on later
        /// resizes. For example, a 40x40 button becomes a circle of radius 20, and an 80x40 button
        /// becomes an ellipse.
        /// </summary>
        private void FakeButton_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.IsRound)
			{
				Clip=new System.Windows.Media.EllipseGeometry(new Rect(0d , 0d , this.ActualWidth , this.ActualHeight ));
			}
		}

		[Category("Behavior")]
		public event RoutedEventHandler Checked
		{
			add { AddHandler(CheckedEvent, value); }
			remove { RemoveHandler(CheckedEvent, value); }
		}

		[Category("Behavior")]
		public event RoutedEventHandler Unchecked
		{
			add { AddHandler(UncheckedEvent, value); }
			remove { RemoveHandler(UncheckedEvent, value); }
		}

		/// <summary>
		/// The getter reports false while Checkable is off even if true is stored, and the setter
		/// drops writes silently in that state.
		/// </summary>
		[Category("Appearance"), TypeConverter(typeof(NullableBoolConverter)), Localizability(LocalizationCategory.None, Readability = Readability.Unreadable)]
		public bool IsChecked
		{
			get
			{
				if (Checkable)
				{
					return (bool)GetValue(IsCheckedProperty);
				}
				else
				{
					return false;
				}
			}
			set
			{
				if (Checkable)
					SetValue(IsCheckedProperty, value);
			}
		}

		private static object OnGetIsChecked(DependencyObject d)
		{
			return ((FakeButton)d).IsChecked;
		}

		/// <summary>
		/// Checks Checkable again because SetValue and bindings bypass the CLR setter. A new value
		/// of true raises Checked, and false raises Unchecked.
		/// </summary>
		private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FakeButton button = (FakeButton)d;

			if (button.Checkable == true)
			{
				bool isCheckedOld = (bool)e.OldValue;
				bool isCheckedNew = (bool)e.NewValue;

				if (isCheckedNew)
				{
					button.OnChecked(new RoutedEventArgs(CheckedEvent));
				}
				else
				{
					button.OnUnchecked(new RoutedEventArgs(UncheckedEvent));
				}
			}
		}

		protected virtual void OnChecked(RoutedEventArgs e)
		{
			if (Checkable)
				RaiseEvent(e);
		}

		protected virtual void OnUnchecked(RoutedEventArgs e)
		{
			if (Checkable)
				RaiseEvent(e);
		}

		/// <summary>
		/// The toggle happens before base.OnClick, so Click handlers and any command already see
		/// the new state.
		/// </summary>
		protected override void OnClick()
		{
			if (Checkable && Autocheck)
				OnToggle();
			base.OnClick();
		}

		/// <summary>
		/// Writes through SetValue directly, so OnIsCheckedChanged fires and raises the matching
		/// event.
		/// </summary>
		protected internal virtual void OnToggle()
		{
			if (Checkable)
			{
				SetValue(IsCheckedProperty, !IsChecked);
			}
		}

		public string IconImageUri
		{
			get { return (string)GetValue(IconImageUriProperty); }
			set { SetValue(IconImageUriProperty, value); }
		}
		public Color? Color
		{
			get { return (Color?)GetValue(ColorProperty); }
			set { SetValue(ColorProperty, value); }
		}
		/// <summary>
		/// Can be set directly or filled from IconImageUri.
		/// </summary>
		public ImageSource IconImage
		{
			get { return (ImageSource)GetValue(IconImageProperty); }
			set { SetValue(IconImageProperty, value); }
		}


		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		public string Text1
		{
			get { return (string)GetValue(Text1Property); }
			set { SetValue(Text1Property, value); }
		}

		public bool Checkable
		{
			get { return (bool)GetValue(CheckableProperty); }
			set { SetValue(CheckableProperty, value); }
		}

		public bool Autocheck
		{
			get { return (bool)GetValue(AutocheckProperty); }
			set { SetValue(AutocheckProperty, value); }
		}

		public bool IsRound
		{
			get { return (bool)GetValue(IsRoundProperty); }
			set { SetValue(IsRoundProperty, value); }
		}


		public string IconImageUri1
		{
			get { return (string)GetValue(IconImageUri1Property); }
			set { SetValue(IconImageUri1Property, value); }
		}
		public ImageSource IconImage1
		{
			get { return (ImageSource)GetValue(IconImage1Property); }
			set { SetValue(IconImage1Property, value); }
		}

		public string ExtendStatus
		{
			get { return (string)GetValue(ExtendStatusProperty); }
			set { SetValue(ExtendStatusProperty, value); }
		}

		public double ImageWidth
		{
			get { return (double)GetValue(ImageWidthProperty); }
			set { SetValue(ImageWidthProperty, value); }
		}

		public double ImageHeight
		{
			get { return (double)GetValue(ImageHeightProperty); }
			set { SetValue(ImageHeightProperty, value); }
		}
	}
}
