using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using PowerPointAddIn.Model;

namespace PowerPointAddIn.Converter
{
    /// <summary>
    /// Lists the subjects of every course (stage) in one list, course by course, for the course picker.
    /// </summary>
    public class CourseSubjectsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IEnumerable<CourseDto>)?.SelectMany(c => c.Subjects).ToList();
        }

        /// <summary>
        /// One-way binding only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
