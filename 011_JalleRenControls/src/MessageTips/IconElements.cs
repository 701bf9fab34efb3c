/*
 * Builds the icon elements that message tips show. Error, Info, Question, Success and Warning each
 * load an SVG from this assembly's MessageTips/icons resources into a CustomSVGImage tinted with
 * its own override colour. GetLoadingIconElement instead returns a plain Image that plays
 * loading.gif through WpfAnimatedGif. None of these members caches its result: every property read
 * or method call creates a new element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfAnimatedGif;
using JalleRen.Controls.Controls;

namespace JalleRen.Controls.MessageTips
{
    public sealed class IconElements
    {
        /// <summary>
        /// A fresh element on each read matters because a WPF element can have only one parent at a
        /// time, so two open tips cannot share one icon instance.
        /// </summary>
        public static UIElement Error
        {
            get
            {

                return new CustomSVGImage
                {
                    Source = "pack://application:,,,/JalleRen.Controls;component/MessageTips/icons/error.svg",
                    OverrideColor = (Color)ColorConverter.ConvertFromString("#ed4216")
                };
            }
        }

        public static UIElement Info
        {
            get
            {

                return new CustomSVGImage
                {
                    Source = "pack://application:,,,/JalleRen.Controls;component/MessageTips/icons/info.svg",
                    OverrideColor = (Color)ColorConverter.ConvertFromString("#2b85e4")
                };
            }
        }

        public static UIElement GetLoadingIconElement(Theme theme)
        {
            Image loadingImage = new Image();
            BitmapImage gif = new BitmapImage();
            // The UriSource setting only takes effect because it sits between BeginInit and
            // EndInit. The relative ";component" URI points at the GIF compiled into the
            // JalleRen.Controls assembly.
            gif.BeginInit();
            gif.UriSource = new Uri("/JalleRen.Controls;component/MessageTips/icons/loading.gif", UriKind.Relative);
            gif.EndInit();

            // Setting Image.Source directly would show only the GIF's first frame.
            // SetAnimatedSource has WpfAnimatedGif drive the frames instead.
            ImageBehavior.SetAnimatedSource(loadingImage, gif);
            return loadingImage;
        }

        public static UIElement Question
        {
            get
            {

                return new CustomSVGImage
                {
                    Source = "pack://application:,,,/JalleRen.Controls;component/MessageTips/icons/question.svg",
                    OverrideColor = (Color)ColorConverter.ConvertFromString("#ff9901")
                };
            }
        }

        public static UIElement Success
        {
            get
            {
                return new CustomSVGImage
                {
                    Source = "pack://application:,,,/JalleRen.Controls;component/MessageTips/icons/success.svg",
                    OverrideColor = (Color)ColorConverter.ConvertFromString("#39c0ba")
                };
            }
        }

        public static UIElement Warning
        {
            get
            {
                return new CustomSVGImage
                {
                    Source = "pack://application:,,,/JalleRen.Controls;component/MessageTips/icons/warning.svg",
                    OverrideColor = (Color)ColorConverter.ConvertFromString("#ffa400")
                };
            }
        }
    }
}
