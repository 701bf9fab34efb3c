/*
 * A button-derived control that can act as a toggle and carries display values (two texts, two
 * icons, margins, sizes, a color) for its template to bind to. A click goes through OnClick, which
 * toggles IsChecked only when both Checkable and Autocheck are true. The change callback on
 * IsCheckedProperty then raises the bubbling Checked or Unchecked event. Setting either icon URI
 * string builds a BitmapImage and stores it in the matching ImageSource property, so templates
 * bind to the image rather than the string. When IsRound is true, the control is clipped to an
 * ellipse once it has loaded.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JalleRen.Controls.Controls
{
    /// <summary>
    /// note a clickable control that doesn't have interaction response from mouse operations.
    /// </summary>
    public class FakeButton : ButtonBase
    {
        /// <summary>
        /// Both events bubble, so a container can handle Checked or Unchecked for many child
        /// buttons in one handler. They are raised only from OnIsCheckedChanged, through OnChecked
        /// and OnUnchecked.
        /// </summary>
        public static readonly RoutedEvent CheckedEvent = EventManager.RegisterRoutedEvent("Checked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FakeButton));
        public static readonly RoutedEvent UncheckedEvent = EventManager.RegisterRoutedEvent("Unchecked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FakeButton));
        /// <summary>
        /// Stored check state, defaulting to false; a binding without an explicit mode is two-way,
        /// and Journal keeps the value in navigation history. Bindings and styles write this
        /// property directly and bypass the CLR IsChecked setter, so the stored value can change
        /// while Checkable is false; in that case the callback raises no event and the getter still
        /// reports false.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(FakeButton), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal, new PropertyChangedCallback(OnIsCheckedChanged)));
        /// <summary>
        /// Setting a path loads a BitmapImage into IconImage. A string that is not a valid URI
        /// throws a UriFormatException, and a null value clears IconImage. Because
        /// of this, the empty-string default is never parsed; the callback only runs on a change.
        /// </summary>
        public static readonly DependencyProperty IconImageUriProperty = DependencyProperty.Register("IconImageUri", typeof(string), typeof(FakeButton), new UIPropertyMetadata(string.Empty, (o, e) =>
        {
            try
            {
                // A null path clears the icon here instead of reaching the Uri constructor, which
                // throws on null.
                if (e.NewValue == null)
                {
                    (o as FakeButton).SetValue(IconImageProperty, null);
                    return;
                }
                // RelativeOrAbsolute accepts both absolute URIs and relative paths. The
                // BitmapImage built from the result becomes the IconImage value.
                var uri = new Uri((string)e.NewValue, UriKind.RelativeOrAbsolute);
                if (uri != null)
                {
                    var instance = o as FakeButton;
                    var image = new BitmapImage(uri);
                    instance.SetValue(IconImageProperty, image);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }));
        /// <summary>
        /// Nullable, and null by default, so no color is chosen until one is set.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color?), typeof(FakeButton), new PropertyMetadata(null));
        public static readonly DependencyProperty IsConvertIconImageProperty = DependencyProperty.Register("IsConvertIconImage", typeof(bool), typeof(FakeButton), new PropertyMetadata(true));
        public static readonly DependencyProperty IconImageProperty = DependencyProperty.Register("IconImage", typeof(ImageSource), typeof(FakeButton));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(FakeButton));
        public static readonly DependencyProperty Text1Property = DependencyProperty.Register("Text1", typeof(string), typeof(FakeButton));
        /// <summary>
        /// Gets or sets a value indicating whether this button can be checked.
        /// </summary>
        /// <returns>true if this button can be checked; otherwise, false.</returns>
        public static readonly DependencyProperty CheckableProperty = DependencyProperty.Register("Checkable", typeof(bool), typeof(FakeButton), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal));
        /// <summary>
        /// Gets or sets a value that indicates whether this button should automatically switch states when clicked.
        /// </summary>
        /// <returns>true if the button should automatically switch states when clicked; otherwise false.</returns>
        public static readonly DependencyProperty AutocheckProperty = DependencyProperty.Register("Autocheck", typeof(bool), typeof(FakeButton), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal));
        /// <summary>
        /// Defaults to true, so every FakeButton is clipped to an ellipse on Loaded unless IsRound
        /// is false by then. The value is read only at that moment.
        /// </summary>
        public static readonly DependencyProperty IsRoundProperty = DependencyProperty.Register("IsRound", typeof(bool), typeof(FakeButton), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal));
        /// <summary>
        /// Works like IconImageUriProperty but for the second icon: null clears IconImage1, and any
        /// other string is parsed as a URI and loaded into IconImage1.
        /// </summary>
        public static readonly DependencyProperty IconImageUri1Property = DependencyProperty.Register("IconImageUri1", typeof(string), typeof(FakeButton), new UIPropertyMetadata(string.Empty, (o, e) =>
        {
            try
            {
                if (e.NewValue == null)
                {
                    (o as FakeButton).SetValue(IconImage1Property, null);
                    return;
                }
                var uri = new Uri((string)e.NewValue, UriKind.RelativeOrAbsolute);
                if (uri != null)
                {
                    var instance = o as FakeButton;
                    var image = new BitmapImage(uri);
                    instance.SetValue(IconImage1Property, image);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }));
        /// <summary>
        /// Receives the BitmapImage built by the IconImageUri1 callback, but can also be set
        /// directly to any ImageSource.
        /// </summary>
        public static readonly DependencyProperty IconImage1Property = DependencyProperty.Register("IconImage1", typeof(ImageSource), typeof(FakeButton));
        public static readonly DependencyProperty ExtendStatusProperty = DependencyProperty.Register("ExtendStatus", typeof(string), typeof(FakeButton));

        /// <summary>
        /// These layout values are registered without metadata, so until they are set they hold the
        /// type defaults: 0 for the sizes and a zero Thickness for the margins.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(FakeButton));
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(FakeButton));
        public static readonly DependencyProperty TextMarginProperty = DependencyProperty.Register("TextMargin", typeof(Thickness), typeof(FakeButton));
        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(FakeButton));

        /// <summary>
        /// Defaults to Collapsed, so anything bound to this stays hidden and takes no layout space
        /// until it is set to Visible.
        /// </summary>
        public static readonly DependencyProperty ShowGuideProperty = DependencyProperty.Register("ShowGuide", typeof(Visibility), typeof(FakeButton), new PropertyMetadata(Visibility.Collapsed));

        static FakeButton()
        {
            // Points DefaultStyleKey at this type, so WPF looks up the theme style keyed by
            // FakeButton rather than one inherited from a base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FakeButton), new FrameworkPropertyMetadata(typeof(FakeButton)));
        }

        public FakeButton()
        {
            // The ellipse clip needs ActualWidth and ActualHeight, which are known only after
            // layout, so it is set on Loaded rather than here.
            Loaded += FakeButton_Loaded;
        }

        private void FakeButton_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsRound)
            {
                // The clip is fixed at the size measured at load. For example, a 40 by 40 button
                // gets a circle of radius 20 centred at (20, 20), and a 100 by 40 button gets a
                // flat ellipse. Later resizes or IsRound changes leave it as is until Loaded fires
                // again.
                Clip = new EllipseGeometry(new Rect(0, 0, this.ActualWidth, this.ActualHeight));
            }
        }

        /// <summary>
        /// Occurs when the button is checked.
        /// </summary>
        [Category("Behavior")]
        public event RoutedEventHandler Checked
        {
            add => AddHandler(CheckedEvent, value);
            remove => RemoveHandler(CheckedEvent, value);
        }

        /// <summary>
        /// Occurs when the button is unchecked.
        /// </summary>
        [Category("Behavior")]
        public event RoutedEventHandler Unchecked
        {
            add => AddHandler(UncheckedEvent, value);
            remove => RemoveHandler(UncheckedEvent, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this button is checked.
        /// </summary>
        /// <returns>true if this button is checkable and checked; otherwise, false.</returns>
        [Category("Appearance")]
        [TypeConverter(typeof(NullableBoolConverter))]
        [Localizability(LocalizationCategory.None, Readability = Readability.Unreadable)]
        public bool IsChecked
        {
            get
            {
                // Reports false whenever Checkable is false, even if true is stored, so callers
                // see a checked state only on checkable buttons.
                return Checkable && (bool)GetValue(IsCheckedProperty);
            }
            set
            {
                // Assignments through this setter are dropped silently when the button is not
                // checkable.
                if (Checkable)
                {
                    SetValue(IsCheckedProperty, value);
                }
            }
        }

        private static object OnGetIsChecked(DependencyObject d) => ((FakeButton)d).IsChecked;

        /// <summary>
        /// Runs after each actual change of the stored value, whether it comes from the setter,
        /// OnToggle, a binding or a style. Unlike the getter, it reads the raw new value: true
        /// raises Checked and false raises Unchecked, and nothing fires while Checkable is false.
        /// </summary>
        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (FakeButton)d;
            if (button.Checkable)
            {
                var oldValue = (bool)e.OldValue;
                if ((bool)e.NewValue)
                {
                    // The return keeps a true value from falling through to the Unchecked branch.
                    button.OnChecked(new RoutedEventArgs(FakeButton.CheckedEvent));
                    return;
                }
                button.OnUnchecked(new RoutedEventArgs(FakeButton.UncheckedEvent));
            }
        }

        /// <summary>
        /// Called when the button is checked.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnChecked(RoutedEventArgs e)
        {
            // Checkable is tested again, so a derived class that calls this directly still raises
            // nothing on a non-checkable button.
            if (this.Checkable)
            {
                this.RaiseEvent(e);
            }
        }

        /// <summary>
        /// Called when the button is unchecked.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnUnchecked(RoutedEventArgs e)
        {
            if (this.Checkable)
            {
                this.RaiseEvent(e);
            }
        }

        /// <summary>
        /// Called when the button is clicked.
        /// </summary>
        protected override void OnClick()
        {
            // The toggle runs before base.OnClick, so Click handlers and any bound Command already
            // see the new IsChecked state. With Autocheck false, the state changes only when code
            // calls OnToggle or sets IsChecked.
            if (this.Checkable && this.Autocheck)
            {
                this.OnToggle();
            }
            base.OnClick();
        }

        /// <summary>
        /// Switches the checked state of the button.
        /// </summary>
        protected internal virtual void OnToggle()
        {
            if (this.Checkable)
            {
                // Inside this branch the IsChecked getter equals the stored value, so this flips
                // it. For example, a stored false becomes true, the change callback runs, and
                // Checked is raised.
                SetValue(IsCheckedProperty, !IsChecked);
            }
        }

        /// <summary>
        /// Setting this runs the loader on IconImageUriProperty; reading it returns the string, not
        /// the loaded image.
        /// </summary>
        public string IconImageUri
        {
            get => (string)GetValue(IconImageUriProperty);
            set => SetValue(IconImageUriProperty, value);
        }

        public Color? Color
        {
            get => (Color?)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public bool IsConvertIconImage
        {
            get => (bool)GetValue(IsConvertIconImageProperty);
            set => SetValue(IsConvertIconImageProperty, value);
        }

        public ImageSource IconImage
        {
            get => (ImageSource)GetValue(IconImageProperty);
            set => SetValue(IconImageProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Text1
        {
            get => (string)GetValue(Text1Property);
            set => SetValue(Text1Property, value);
        }

        /// <summary>
        /// Defaults to false, which makes IsChecked read false and turns off toggling and the
        /// Checked and Unchecked events.
        /// </summary>
        public bool Checkable
        {
            get => (bool)GetValue(CheckableProperty);
            set => SetValue(CheckableProperty, value);
        }

        /// <summary>
        /// Defaults to true, so once Checkable is set, each click toggles the state.
        /// </summary>
        public bool Autocheck
        {
            get => (bool)GetValue(AutocheckProperty);
            set => SetValue(AutocheckProperty, value);
        }

        public bool IsRound
        {
            get => (bool)GetValue(IsRoundProperty);
            set => SetValue(IsRoundProperty, value);
        }

        public string IconImageUri1
        {
            get => (string)GetValue(IconImageUri1Property);
            set => SetValue(IconImageUri1Property, value);
        }

        public ImageSource IconImage1
        {
            get => (ImageSource)GetValue(IconImage1Property);
            set => SetValue(IconImage1Property, value);
        }

        public string ExtendStatus
        {
            get => (string)GetValue(ExtendStatusProperty);
            set => SetValue(ExtendStatusProperty, value);
        }

        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public Thickness TextMargin
        {
            get => (Thickness)GetValue(TextMarginProperty);
            set => SetValue(TextMarginProperty, value);
        }

        public Thickness IconMargin
        {
            get => (Thickness)GetValue(IconMarginProperty);
            set => SetValue(IconMarginProperty, value);
        }

        public Visibility ShowGuide
        {
            get => (Visibility)GetValue(ShowGuideProperty);
            set => SetValue(ShowGuideProperty, value);
        }
    }
}
