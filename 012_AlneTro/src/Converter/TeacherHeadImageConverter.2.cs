using System;
using System.Windows.Data;

namespace AlneTro.Converter
{
    /// <summary>
    /// Ignores the bound value and reads the logged-on teacher directly. Logged-out users get the
    /// boy image, and an unknown gender also falls back to it.
    /// </summary>
    public class TeacherHeadImageConverter : IValueConverter
    {

        private const string BoyImage = "pack://application:,,,/Resources/Images/user-boy.png";

        private const string GirlImage = "pack://application:,,,/Resources/Images/user-girl.png";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var image = BoyImage;
            if (App.GetCurrentApp().IsLogon)
            {
                if (string.IsNullOrWhiteSpace(Core.Account.Inst?.Teacher?.AvatarUrl))
                {
                    image = Core.Account.Inst?.Teacher?.Gendor != false ? BoyImage : GirlImage;
                }
                else
                {
                    // Teacher is not null-checked here; the branch is only reached when the avatar
                    // URL read above succeeded.
                    image = Core.Account.Inst?.Teacher.AvatarUrl;
                }
            }
            
            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
