/*
 * A minimal control class that adds one dependency property, CornerRadius, with a default of 0 for
 * its template to use; it has no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Resources;

namespace JalleRen.Controls.CustomWebBrowser
{
    internal class CustomWebBrowserLoadingControl : System.Windows.Controls.Control
    {
        /// <summary>
        /// 蒙版层圆角
        /// </summary>
        public static DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(CustomWebBrowserLoadingControl), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// 蒙版层圆角
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }

}
