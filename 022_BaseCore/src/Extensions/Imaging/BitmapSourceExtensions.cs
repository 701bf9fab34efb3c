using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace BaseCore.Extensions.Imaging
{
	/// <summary>
	/// Encodes a WPF bitmap into a stream in the given image format (VisualExtensions reads it back as a BitmapImage).
	/// </summary>
	public static class BitmapSourceExtensions
	{
		public static MemoryStream ToMemoryStream(this BitmapSource source, ImageFormat format)
		{
			BitmapEncoder encoder;
			if (format.Equals(ImageFormat.Png)) encoder = new PngBitmapEncoder();
			else if (format.Equals(ImageFormat.Jpeg)) encoder = new JpegBitmapEncoder();
			else if (format.Equals(ImageFormat.Bmp)) encoder = new BmpBitmapEncoder();
			else if (format.Equals(ImageFormat.Gif)) encoder = new GifBitmapEncoder();
			else if (format.Equals(ImageFormat.Tiff)) encoder = new TiffBitmapEncoder();
			else throw new ArgumentException($"No WPF encoder for {format}", nameof(format));
			encoder.Frames.Add(BitmapFrame.Create(source));
			var stream = new MemoryStream();
			encoder.Save(stream);
			stream.Position = 0;
			return stream;
		}
	}
}
