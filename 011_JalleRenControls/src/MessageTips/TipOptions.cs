/*
 * Builds a TipOption for a tip type by choosing the matching options class and asking it for its
 * options. Both overloads share the same mapping and defaults: light theme, 2500 ms, no close
 * button and auto width on. They differ only in whether an explicit inner size is passed on. A
 * time of 0 or less produces a tip that TipWindow never closes by itself, and with auto width on,
 * TipWindow later enlarges the size to fit the text.
 */
using JalleRen.Controls.Properties;
using System.Windows;

namespace JalleRen.Controls.MessageTips
{
    public class TipOptions
    {
        /// <summary>
        /// Size acts as a lower bound when isAutoWidth is true, because TipWindow takes the larger
        /// of it and the text-based size; with isAutoWidth false it is used as given. NONE and any
        /// value outside the named types both produce a tip built by NoneIconTipWindowOptions.
        /// </summary>
        public static TipOption GetTipOption(TipType type, string text, TipSize size, Theme theme = Theme.LIGHT, double time = 2500, bool isShowCloseButton = false, bool isAutoWidth = true)
        {
            TipOption result = null;
            switch (type)
            {
                case TipType.NONE:
                    result = new NoneIconTipWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.INFO:
                    result = new InfoWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.SUCCESS:
                    result = new SuccessWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.QUESTION:
                    result = new QuestionWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.ERROR:
                    result = new ErrorWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.WARNING:
                    result = new WarningWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.LOADING:
                    result = new LoadingWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                default:
                    result = new NoneIconTipWindowOptions(text, size, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Same mapping without a size argument. Whatever size the options class sets, if any, is
        /// what TipWindow's auto width compares against; a missing size reads as 0 by 0.
        /// </summary>
        public static TipOption GetTipOption(TipType type, string text, Theme theme = Theme.LIGHT, double time = 2500, bool isShowCloseButton = false, bool isAutoWidth = true)
        {
            TipOption result = null;
            switch (type)
            {
                case TipType.NONE:
                    result = new NoneIconTipWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.INFO:
                    result = new InfoWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.SUCCESS:
                    result = new SuccessWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.QUESTION:
                    result = new QuestionWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.ERROR:
                    result = new ErrorWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.WARNING:
                    result = new WarningWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                case TipType.LOADING:
                    result = new LoadingWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
                default:
                    result = new NoneIconTipWindowOptions(text, theme, time, isShowCloseButton, isAutoWidth).GetOptions();
                    break;
            }
            return result;
        }

    }
}
