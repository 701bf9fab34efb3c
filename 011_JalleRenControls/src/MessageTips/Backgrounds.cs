/*
 * Picks the background brush for a message tip from a Theme: LIGHT gives opaque white, DRAK gives
 * black at alpha 0x99 (partly see-through), and any other value falls back to
 * DefaultOptions.DefaultBackground.
 */
using System.Windows.Media;

namespace JalleRen.Controls.MessageTips
{
    public sealed class Backgrounds
    {
        /// <summary>
        /// Each brush is built once and the same instance is handed to every caller.
        /// </summary>
        public static Brush Dark { get; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99000000"));

        public static Brush Light { get; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));

        public static Brush GetBackground(Theme theme)
        {
            switch (theme)
            {
                case Theme.LIGHT:
                    return Light;
                case Theme.DRAK:
                    return Dark;
                default:
                    return DefaultOptions.DefaultBackground;
            }
        }
    }
}
