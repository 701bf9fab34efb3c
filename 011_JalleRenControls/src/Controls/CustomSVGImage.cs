using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Svg;

namespace JalleRen.Controls.Controls
{
    /// <summary>
    /// Shows the SVG at Source (a pack URI), drawn by the Svg library at the element's size.
    /// OverrideColor, when set, paints every coloured fill and stroke in that colour.
    /// </summary>
    public class CustomSVGImage : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(CustomSVGImage), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty OverrideColorProperty = DependencyProperty.Register("OverrideColor", typeof(Color?), typeof(CustomSVGImage), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Color? OverrideColor
        {
            get => (Color?)GetValue(OverrideColorProperty);
            set => SetValue(OverrideColorProperty, value);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Ceiling, so a width of 10.2 gives an 11-pixel bitmap that covers the whole area
            // instead of cutting off the last partial pixel.
            int width = (int)Math.Ceiling(RenderSize.Width);
            int height = (int)Math.Ceiling(RenderSize.Height);
            // Nothing is drawn until layout gives a non-zero size, or while Source is empty.
            if (string.IsNullOrEmpty(Source) || width == 0 || height == 0)
            {
                return;
            }
            drawingContext.DrawImage(Draw(width, height), new Rect(RenderSize));
        }

        private ImageSource Draw(int width, int height)
        {
            SvgDocument document;
            // The file is read and parsed again on every render, so a change to Source or
            // OverrideColor (both AffectsRender) is drawn from a fresh document.
            using (var stream = Application.GetResourceStream(new Uri(Source, UriKind.RelativeOrAbsolute)).Stream)
            {
                document = SvgDocument.Open<SvgDocument>(stream);
            }
            if (OverrideColor is Color color)
            {
                var colour = new SvgColourServer(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
                foreach (var element in document.Descendants())
                {
                    // Only solid colours are replaced; any other kind of paint server is left as
                    // it is.
                    if (element.Fill is SvgColourServer) element.Fill = colour;
                    if (element.Stroke is SvgColourServer) element.Stroke = colour;
                }
            }
            using (var bitmap = document.Draw(width, height))
            using (var png = new MemoryStream())
            {
                bitmap.Save(png, ImageFormat.Png);
                // Rewind so BitmapFrame reads the PNG from the start. OnLoad decodes it at once,
                // so the stream can be disposed when the using ends.
                png.Position = 0;
                return BitmapFrame.Create(png, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }
}
