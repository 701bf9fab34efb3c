/*
 * Loads WPF BitmapImage objects from bytes, local files, URIs or downloaded files, and writes
 * bitmaps to files or Base64 text. The loaders set OnLoad caching and freeze the result, so the
 * image is decoded during EndInit, keeps no tie to its stream or file, and can be passed to other
 * threads. LoadImageFromWebAsync runs DownloadAsync first and then reads the saved file. Several
 * methods log failures at Debug and return null or false, while LoadLocalImage throws
 * FileNotFoundException for a missing file.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using System.Net;
using RestSharp;

namespace JalleRen.Core.Util
{
    public class ImageUtil
    {
        /// <summary>
        /// 从内存加载图片
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static BitmapImage GetImageFromMemory(byte[] data)
        {
            try
            {
                var img = new BitmapImage();
                img.BeginInit();
                // OnLoad makes EndInit decode the whole stream at once. This is needed because the
                // stream is disposed when the block ends.
                img.CacheOption = BitmapCacheOption.OnLoad;
                using var ms = new MemoryStream(data);
                ms.Seek(0, SeekOrigin.Begin);
                img.StreamSource = ms;
                img.EndInit();
                // Freezing makes the image read-only and usable from threads other than the one
                // that created it.
                img.Freeze();
                return img;
            }
            catch (Exception e)
            {
                Log.Debug(e.Message, e);
                // Null or undecodable data ends up here and gives null.
                return null;
            }
        }

        /// <summary>
        /// 加载本地图片
        /// </summary>
        /// <param name="filePath">图片路径</param>
        /// <returns></returns>
        public static BitmapImage LoadLocalImage(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(filePath);
            }

            var img = new BitmapImage();
            img.BeginInit();
            img.CacheOption = BitmapCacheOption.OnLoad;
            // Reading the bytes into memory first means the file is not held open after this
            // method returns.
            using (var ms = new MemoryStream(File.ReadAllBytes(filePath)))
            {
                img.StreamSource = ms;
                img.EndInit();
                img.Freeze();
            }

            return img;
        }
        /// <summary>
        /// 加载网络图片，这将会把网络图片下载之后存储到本地
        /// </summary>
        /// <param name="fileUrl">网络图片路径</param>
        /// <param name="localFilePath">电图片存储的文件</param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task<BitmapImage> LoadImageFromWebAsync(string fileUrl, string localFilePath)
        {

            var result = await DownloadAsync(fileUrl, localFilePath);
            // A false result means an empty URL or a WebException. In that case the file is not
            // read and null is returned.
            if (result)
            {
                var img = new BitmapImage();

                img.BeginInit();
                img.CacheOption = BitmapCacheOption.OnLoad;
                // Decode errors here are not caught; they reach the awaiting caller.
                using (var ms = new MemoryStream(File.ReadAllBytes(localFilePath)))
                {
                    img.StreamSource = ms;
                    img.EndInit();
                    img.Freeze();
                }
                return img;
            }

            return null;

        }

        public static async System.Threading.Tasks.Task<bool> DownloadAsync(string url, string filePath)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            try
            {
                var fileData = await RestSharpUtil.DownloadAsync(url);
                // FileMode.Create makes a new file at filePath or truncates the existing one.
                using var fileStream = new FileStream(filePath, FileMode.Create);
                fileStream.Write(fileData, 0, fileData.Length);
                return true;

            }
            catch (WebException e)
            {
                // Only WebException becomes false. Any other exception from the download or the
                // write reaches the caller.
                Log.Debug(e.Message, e);
                return false;
            }

        }

        /// <summary>
        /// 加载Uri图片
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static BitmapImage GetImageFromUri(Uri uri)
        {
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad decoding and Freeze follow the same pattern as the memory loader, and a
                // load failure returns null.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = uri;
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception e)
            {
                Log.Debug(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// 将一个BitmapFrame对象保存到指定路径
        /// </summary>
        /// <param name="bf">BitmapFrame对象</param>
        /// <param name="filePath">文件路径</param>
        /// <param name="background">底色</param>
        /// <returns>文件是否保存成功</returns>
        public static bool SaveImage(BitmapFrame bf, string filePath, Brush background = null)
        {
            try
            {
                // The file is created or truncated before encoding, so a later failure leaves it
                // in place while the method returns false.
                using (FileStream fs = new FileStream(filePath, FileMode.Create))
                {
                    BitmapEncoder encoder = null;

                    // The encoder follows the extension: "png" gives PNG, "jpg" or "jpeg" gives
                    // JPEG, and anything else, including no extension, gives BMP. Case does not
                    // matter because GetExtension lowercases.
                    string ext = FileUtil.GetExtension(filePath);
                    if (ext == "png")
                    {
                        encoder = new PngBitmapEncoder();
                    }
                    else if (ext == "jpg" || ext == "jpeg")
                    {
                        encoder = new JpegBitmapEncoder();
                    }
                    else
                    {
                        encoder = new BmpBitmapEncoder();
                    }

                    // With a background, the brush is drawn first and the image on top, so
                    // transparent pixels show the brush in the saved file.
                    if (background != null)
                    {
                        DrawingVisual drawingVisual = new DrawingVisual();
                        using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                        {
                            //将底色渲染到图片上
                            drawingContext.DrawRectangle(background, null,new System.Windows.Rect(0, 0, bf.PixelWidth, bf.PixelHeight));
                            //将图片叠加到底色上
                            drawingContext.DrawImage(bf, new System.Windows.Rect(0, 0, bf.PixelWidth, bf.PixelHeight));
                        }
                        // The target keeps the source's pixel size and DPI. Pbgra32 is the pixel
                        // format RenderTargetBitmap accepts.
                        RenderTargetBitmap combinedImage = new RenderTargetBitmap(
                            bf.PixelWidth, bf.PixelHeight, bf.DpiX, bf.DpiY, PixelFormats.Pbgra32);
                        //对混合的图片所有操作完成后，调用Rander方法，生成混合之后图片
                        combinedImage.Render(drawingVisual);
                        encoder.Frames.Add(BitmapFrame.Create(combinedImage));
                    }
                    else
                    {
                        // Without a background, the frame is encoded as it is, and transparency is
                        // kept where the format supports it.
                        encoder.Frames.Add(bf);
                    }

                    encoder.Save(fs);
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Debug(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// 获取Base64图片
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static String GetBase64formImage(BitmapSource bmp)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // The image is always BMP-encoded, so the Base64 text holds a whole BMP file,
                // header included, whatever the source format.
                BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));
                encoder.Save(ms);
                byte[] imageBytes = new byte[ms.Length];
                ms.Position = 0;
                // One Read is enough here because a MemoryStream returns every requested byte it
                // holds.
                ms.Read(imageBytes, 0, (int)ms.Length);
                ms.Close();

                return Convert.ToBase64String(imageBytes);
            }
            catch (Exception e)
            {
                Log.Debug(e.Message, e);
                return null;
            }
        }
    }
}
