/*
 * Picks the text brush for a message tip from a Theme: LIGHT gives grey #666666, DRAK gives white,
 * and any other value falls back to DefaultOptions.DefaultForeground.
 */
using System.Windows.Media;

namespace JalleRen.Controls.MessageTips
{
    public sealed class Foregrounds
    {
        /// <summary>
        /// Both brushes are static, so every caller shares one instance per theme.
        /// </summary>
        public static Brush Dark { get; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));

        public static Brush Light { get; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"));

        public static Brush GetForeground(Theme theme)
        {
            switch (theme)
            {
                case Theme.LIGHT:
                    return Light;
                case Theme.DRAK:
                    return Dark;
                default:
                    return DefaultOptions.DefaultForeground;
            }
        }
    }
}
