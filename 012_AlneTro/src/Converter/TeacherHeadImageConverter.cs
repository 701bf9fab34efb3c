/*
 * WPF converter that picks the teacher avatar. It gives the boy placeholder when nobody is logged
 * on and the account's AvatarUrl when that is set. Otherwise it picks a placeholder from the
 * teacher's Gendor flag. The bound value is ignored, and ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace AlneTro.Converter
{
    public class TeacherHeadImageConverter : IValueConverter
    {
        /// <summary>
        /// 男生头像
        /// </summary>
        private const string BoyImage = "pack://application:,,,/Resources/Images/user-boy.png";
        /// <summary>
        /// 女生头像
        /// </summary>
        private const string GirlImage = "pack://application:,,,/Resources/Images/user-girl.png";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var imageUrl = BoyImage; /// 默认男头像
            if(App.GetCurrentApp().IsLogon)
            {
                if (string.IsNullOrWhiteSpace(Core.Account.Inst?.Teacher?.AvatarUrl))
                {
                    // Gendor != false picks the boy image both when the flag is true and when it
                    // is null, so only an explicit false selects the girl image.
                    imageUrl = (Core.Account.Inst?.Teacher?.Gendor != false) ? BoyImage : GirlImage;
                }
                else
                {
                    imageUrl = Core.Account.Inst?.Teacher.AvatarUrl;
                }
            }  
            return imageUrl;           
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
