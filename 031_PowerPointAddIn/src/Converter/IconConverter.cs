/*
 * Maps a file-type tag from a binding to the relative path of its icon image, and works only in
 * one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PowerPointAddIn.Converter
{
    public class IconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // `as string` turns a non-string value into null, which goes to the default icon just
            // as any unlisted tag does. Matching is exact and case-sensitive, so "PDF" also gets
            // other.png.
            switch (value as string)
            {
                case "pic":
                    return "../Resources/Images/pic.png";
                case "mp3":
                    return "../Resources/Images/audio.png";
                case "flv":
                    return "../Resources/Images/video.png";
                case "pdf":
                    return "../Resources/Images/pdf.png";
                case "ppt":
                    return "../Resources/Images/ppt.png";
                case "doc":
                    return "../Resources/Images/word.png";
                case "xls":
                    return "../Resources/Images/excel.png";
                case "rar":
                    return "../Resources/Images/zip.png";
                case "folder":
                    return "../Resources/Images/emptyFolder_Open.png";
                case "paper":
                    return "../Resources/Images/papericon.png";
                default:
                    return "../Resources/Images/other.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding back from an icon path is not supported, so this converter can't be used in
            // two-way bindings.
            throw new NotSupportedException();
        }
    }
}
