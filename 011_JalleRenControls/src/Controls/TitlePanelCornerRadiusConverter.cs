/*
 * Turns a corner radius into one whose top corners follow the input and whose bottom corners are
 * square. It converts one way only, since ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace JalleRen.Controls.Controls
{
    public class TitlePanelCornerRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CornerRadius radius)
            {
                // For example, CornerRadius 12 becomes (12, 12, 0, 0); any input that is not a
                // CornerRadius yields all-zero corners.
                return new CornerRadius(radius.TopLeft, radius.TopRight, 0, 0);
            }
            return new CornerRadius(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
