using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace AlneTro.Converter
{
    /// <summary>
    /// Returns hex color strings: true gives the grey value, and false, null or non-boolean input
    /// gives the orange one.
    /// </summary>
    public class IconColorConverter : IValueConverter
    {
        const string normalColor = "#FF6B00";
        const string hoverColor = "#808080";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return normalColor;
            }
            bool result;
            if (bool.TryParse(value.ToString(),out result))
            {
                return result ? hoverColor : normalColor;
            }
            return normalColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
