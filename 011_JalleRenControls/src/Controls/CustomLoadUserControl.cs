using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JalleRen.Controls.Core.Enums;
using JalleRen.Controls.MessageTips;

namespace JalleRen.Controls.Controls
{
    /// <summary>
    /// Loading mask: the loading image in the middle, on LoadingBackground for DEFAULT, or on a
    /// transparent ground for IMMERSIVE, so the page stays in sight. Either way it takes the clicks
    /// while it is shown.
    /// </summary>
    public class CustomLoadUserControl : UserControl
    {
        public static readonly DependencyProperty LoadingBackgroundProperty = DependencyProperty.Register("LoadingBackground", typeof(Brush), typeof(CustomLoadUserControl), new PropertyMetadata(Brushes.White, OnLoadChanged));

        public static readonly DependencyProperty LoadTypeProperty = DependencyProperty.Register("LoadType", typeof(CustomLoadType), typeof(CustomLoadUserControl), new PropertyMetadata(CustomLoadType.DEFAULT, OnLoadChanged));

        public Brush LoadingBackground
        {
            get => (Brush)GetValue(LoadingBackgroundProperty);
            set => SetValue(LoadingBackgroundProperty, value);
        }

        public CustomLoadType LoadType
        {
            get => (CustomLoadType)GetValue(LoadTypeProperty);
            set => SetValue(LoadTypeProperty, value);
        }

        public CustomLoadUserControl()
        {
            var loading = (FrameworkElement)IconElements.GetLoadingIconElement(Theme.LIGHT);
            loading.Width = 48;
            loading.Height = 48;
            Content = loading;
            Background = LoadingBackground;
        }

        private static void OnLoadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (CustomLoadUserControl)d;
            control.Background = control.LoadType == CustomLoadType.IMMERSIVE ? Brushes.Transparent : control.LoadingBackground;
        }
    }
}
