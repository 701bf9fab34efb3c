/*
 * Converts a radius and a height, both cast straight to double, into a Size3D of radius by height
 * by radius, and back into radius and height.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Media3D;

namespace Teaching.MathematicalTools.Converter
{
    public class RadiusHeightToSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double radius = (double)values[0];
            double height = (double)values[1];

            return new Size3D(radius, height, radius);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Z is dropped; X alone is returned as the radius.
            var size3D = (Size3D)value;
            return new object[2]
            {
                size3D.X, size3D.Y
            };
        }

    }
}
