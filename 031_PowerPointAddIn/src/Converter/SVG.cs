/*
 * Renders an SVG file into a WPF ImageSource. The Svg library parses the file and draws it to a
 * GDI+ Bitmap, and ProduceQRcode then turns that bitmap into a BitmapSource through a GDI bitmap
 * handle.
 */
using Svg;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Image = System.Drawing.Image;

namespace PowerPointAddIn.Converter
{
    public class SVG
    {
        [DllImport("gdi32")]
        private static extern int DeleteObject(System.IntPtr o);

        public ImageSource SvgToImageSource(string filePath)
        {
            // The using block disposes the GDI+ bitmap once ProduceQRcode has built the
            // BitmapSource from it.
            using (Bitmap bimap = GetBitmapFromSVG(filePath))
            {
                return ProduceQRcode(bimap);
            }
        }

        /// <summary>  
        /// 将svg文件绘制为Bitmap对象  
        /// </summary>  
        /// <param name="filePath">svg文件的路径</param>  
        /// <returns>返回Bitmap图片</returns>  
        public static Bitmap GetBitmapFromSVG(string filePath)
        {
            SvgDocument document = GetSvgDocument(filePath);
            Bitmap bitmap = document.Draw();
            return bitmap;
        }

        /// <summary>      
        /// 获取SVGDocument对象实例，依赖于svg文件路径      
        /// </summary>      
        /// <returns></returns>      
        public static SvgDocument GetSvgDocument(string filePath)
        {
            SvgDocument svgDocument = SvgDocument.Open(filePath);
            return svgDocument;
        }

        public ImageSource ProduceQRcode(Bitmap bitmap)
        {
            // GetHbitmap creates a separate GDI object that the garbage collector does not free,
            // so DeleteObject below releases it once the BitmapSource exists.
            System.IntPtr hBitmap = bitmap.GetHbitmap();
            BitmapSource bmps = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            return bmps;
        }
    }
}
