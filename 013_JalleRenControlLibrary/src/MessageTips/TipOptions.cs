/*
 * Factory that turns a tip type into a filled TipOption. It builds the matching per-type options
 * class and returns that object's GetOptions. The two overloads differ only in whether a TipSize
 * is passed through; every other argument is forwarded unchanged.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows;

namespace JalleRenControlLibrary.MessageTips
{
    public class TipOptions
    {
        /// <summary>
        /// Maps each TipType to its options class, and any value outside the listed cases gets the
        /// no-icon options, like NONE. Time is in milliseconds, and 0 or less turns off auto-close
        /// in TipWindow. With isAutoWidth true, TipWindow may enlarge the given size to fit the
        /// text.
        /// </summary>
        public static TipOption GetTipOption(TipType type, string text, TipSize size,
            Theme theme = Theme.LIGHT, double time = 2500, bool isShowCloseButton = false, bool isAutoWidth = true)
        {
            switch (type)
            {
                case TipType.NONE:
                    return new NoneIconTipWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.INFO:
                    return new InfoWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.SUCCESS:
                    return new SuccessWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.QUESTION:
                    return new QuestionWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.ERROR:
                    return new ErrorWindowOptions(text, size,theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.WARNING:
                    return new WarningWindowOptions(text, size,theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.LOADING:
                    return new LoadingWindowOptions(text, size,theme, time, isShowCloseButton, isAutoWidth).GetOptions();
            }
            // Reached only for enum values not named in the switch.
            return new NoneIconTipWindowOptions(text, size,theme, time, isShowCloseButton, isAutoWidth).GetOptions();
        }


        /// <summary>
        /// Same mapping as the sized overload, but the per-type constructors that take no TipSize
        /// decide the starting size.
        /// </summary>
        public static TipOption GetTipOption(TipType type, string text,
            Theme theme = Theme.LIGHT, double time = 2500, bool isShowCloseButton = false, bool isAutoWidth = true)
        {
            switch (type)
            {
                case TipType.NONE:
                    return new NoneIconTipWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.INFO:
                    return new InfoWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.SUCCESS:
                    return new SuccessWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.QUESTION:
                    return new QuestionWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.ERROR:
                    return new ErrorWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.WARNING:
                    return new WarningWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                case TipType.LOADING:
                    return new LoadingWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
            }
            return new NoneIconTipWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
        }

    }
}
