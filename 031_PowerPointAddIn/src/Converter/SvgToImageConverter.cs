/*
 * Turns a bound image URL into something WPF can show. For an SVG URL whose text after "key="
 * names a file in the OfficeAddIn\PptAddIn\Temp folder under AppParameters.GetDocDirectory, that
 * file is rendered to an ImageSource through SVG. In every other case, including a failed render
 * (which is logged), the original string is returned unchanged.
 */
using PowerPointAddIn.Core;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace PowerPointAddIn.Converter
{
    public class SvgToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            string oldImgUrl = value.ToString();
            string newImgUrl = oldImgUrl;
            // The suffix is the text after the last dot and is compared case-sensitively. For
            // example, "a/b.svg?key=x1.svg" gives "svg", while a URL with no dot gives the whole
            // string.
            string suffix = oldImgUrl.Substring(oldImgUrl.LastIndexOf(".") + 1);
            if (suffix.Equals("svg"))
            {
                // With RemoveEmptyEntries, exactly one "key=" with text on both sides yields two
                // parts. The second part is then used as the file name in the temp folder.
                string[] strings = oldImgUrl.Split(new string[] { "key=" }, StringSplitOptions.RemoveEmptyEntries);
                //如果不是两段，说明本地图片已损坏
                if (strings.Count() == 2)
                {

                    //如果是svg, 直接取得生成的bitmap和key
                    string key = strings[1];
                    string newModelPath = AppParameters.GetDocDirectory() + "\\OfficeAddIn\\PptAddIn\\Temp\\" + key;
                    if (!File.Exists(newModelPath))
                    {
                        return newImgUrl;
                    }
                    try
                    {
                        ImageSource imageSource = new SVG().SvgToImageSource(newModelPath);
                        return imageSource;
                    }
                    catch (Exception ex)
                    {
                        ThreadCache.LogInfo.Error("转换SVG图片失败", ex);
                        GC.Collect();
                        return newImgUrl;
                    }
                }
                else
                {
                    return newImgUrl;
                }
            }
            else
            {
                return newImgUrl;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
