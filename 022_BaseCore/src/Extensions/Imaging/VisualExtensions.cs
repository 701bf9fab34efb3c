/*
 * Renders WPF visuals or brushes into frozen bitmaps. Every overload ends in the brush overload. A
 * visual is wrapped in a VisualBrush, and the brush is drawn over a rectangle of the requested
 * size. The drawing is rendered into a RenderTargetBitmap and reloaded as a BitmapImage through a
 * PNG stream. The visual-only overloads fix the resolution at 96 dpi, so sizes in
 * device-independent units equal pixels.
 */
using System;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BaseCore.Extensions.Imaging
{
	public static class VisualExtensions
	{
		public static BitmapSource ToImageSource(this Visual visual, Size size, double dpiX, double dpiY)
		{
			return ToImageSource(new VisualBrush(visual), size, dpiX, dpiY);
		}

		public static BitmapSource ToImageSource(this Brush brush, Size size, double dpiX, double dpiY)
		{
			var drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawRectangle(brush, null, new Rect(size));
            }
            var bitmap = new BitmapImage();
		    // A size at or below 0.001 in either dimension skips rendering and returns the
		    // uninitialized BitmapImage created above.
		    if (Math.Abs(size.Width) > 0.001 && Math.Abs(size.Height) > 0.001)
		    {
                // Pixel dimensions scale the size by dpi/96 and truncate: 200 by 100 at 144 dpi
                // gives 300 by 150 pixels.
                var renderTargetBitmap = new RenderTargetBitmap(
              (int)(size.Width * dpiX / 96.0),
          (int)(size.Height * dpiY / 96.0),
          dpiX,
          dpiY,
          PixelFormats.Pbgra32);
                renderTargetBitmap.Render(drawingVisual);

                bitmap.BeginInit();
                bitmap.DecodePixelWidth = (int)(size.Width * dpiX / 96.0);
                bitmap.DecodePixelHeight = (int)(size.Height * dpiY / 96.0);
                bitmap.StreamSource = renderTargetBitmap.ToMemoryStream(ImageFormat.Png);
                bitmap.EndInit();
                // Freezing makes the bitmap read-only, so it can be used on threads other than the
                // one that created it.
                bitmap.Freeze(); 
            }
			return bitmap;
		}

	    public static BitmapSource ToImageSource(this Visual visual)
	    {
            if (visual == null)
                throw new ArgumentNullException("visual");
            var bounds = VisualTreeHelper.GetDescendantBounds(visual);
            // A visual with nothing drawn has empty descendant bounds and yields null instead of a
            // bitmap.
            if (bounds == Rect.Empty)
                return null;
            return visual.ToImageSource(bounds.Size, 96, 96);
        }

        public static BitmapSource ToImageSource(this Visual visual, Size size)
        {
            if (visual == null)
                throw new ArgumentNullException("visual");
            return visual.ToImageSource(size, 96, 96);
        }

        public static BitmapSource ToImageSource(this Visual visual, double maxDimension)
        {
            if (visual == null)
                throw new ArgumentNullException("visual");
            if (maxDimension <= 0)
                throw new ArgumentOutOfRangeException("maxDimension");

            var bounds = VisualTreeHelper.GetDescendantBounds(visual);
            if (bounds.Height > bounds.Width)
                bounds.Height = maxDimension;
            else
                bounds.Width = maxDimension;
            return visual.ToImageSource(bounds.Size);
        }
    }
}
