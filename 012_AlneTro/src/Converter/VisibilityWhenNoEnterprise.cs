/*
 * Maps a UserLevelType binding value to Visibility: underlying integers below 3 show the element,
 * and everything else collapses it.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AlneTro.Converter
{
    public class VisibilityWhenNoEnterprise : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is JalleRen.Core.Enums.UserLevelType)
            {
                var userLevelType = (JalleRen.Core.Enums.UserLevelType)value;
                // Null or non-enum input skips this test and collapses; e.g. 2 gives Visible and 3
                // gives Collapsed.
                if ((int)userLevelType < 3)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
