/*
 * WPF converter that returns a color string. It gives "#808080" only for a value whose text parses
 * as true, and "#FF6B00" for null, false or anything that does not parse. ConvertBack is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace AlneTro.Converter
{
    /// <summary>
    /// 图标颜色转换
    /// </summary>
    public class IconColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null)
            {
                return "#FF6B00";
            }
            // Parsing value.ToString() means both a real bool and the text "True" or "false" in
            // any letter case are accepted.
            if(bool.TryParse(value.ToString(),out var result))
            {
                if(result == false)
                {
                    return "#FF6B00";
                }
                return "#808080";
            }
            return "#FF6B00";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
