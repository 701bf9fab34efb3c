using System;
using System.Globalization;
using System.Windows.Data;

namespace JalleRen.Controls.Converter
{
    /// <summary>
    /// Adds the ConverterParameter (a double) to the bound double, e.g. a ring radius offset from
    /// the radius it is bound to.
    /// </summary>
    public class AddNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value + (double)parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
