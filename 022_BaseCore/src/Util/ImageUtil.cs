/*
 * Builds frozen WPF BitmapImage objects from a byte array, a local file, or a file first
 * downloaded through RestSharpUtil and saved to disk. Each loader fills the image from a
 * MemoryStream with OnLoad caching, so decoding finishes inside EndInit and the stream can be
 * disposed right after.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace BaseCore.Util
{
    /// <summary>
    /// 图片工具类
    /// </summary>
    public class ImageUtil
    {
        /// <summary>
        /// 通过Byte[]得到图片
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static BitmapImage GetImageFromMemory(byte[] data)
        {
            try
            {
                var result = new BitmapImage();
                result.BeginInit();
                // OnLoad makes EndInit decode the whole image immediately. Without it, the image
                // would try to read from the stream after the using block has disposed it.
                result.CacheOption = BitmapCacheOption.OnLoad;
                using (Stream stream = new MemoryStream(data))
                {
                    stream.Seek(0, SeekOrigin.Begin);

                    result.StreamSource = stream;
                    result.EndInit();

                    // Freezing makes the image immutable, so it can be handed to another thread
                    // such as the UI thread.
                    result.Freeze();

                    return result;
                }
            }
            catch (Exception ex)
            {
                Log.Debug(ex.Message, ex);
                // Decode failures, and null data, come back as null instead of an exception.
                return null;
            }
        }

        /// <summary>
        /// 装载本地图片
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static BitmapImage LoadLocalImage(string filePath)
        {
            if(!File.Exists(filePath))
            {
                // Unlike GetImageFromMemory, this loader throws for a missing file and lets decode
                // errors propagate.
                throw new FileNotFoundException(filePath);
            }
            var result = new BitmapImage();
            result.BeginInit();
            result.CacheOption = BitmapCacheOption.OnLoad;
            // Reading all bytes first means the image does not hold the file itself open.
            using (Stream stream = new MemoryStream(File.ReadAllBytes(filePath)))
            {
                result.StreamSource = stream;
                result.EndInit();

                result.Freeze();
            }
            return result;
        }

        /// <summary>
        /// 下载并装载网络图片
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <param name="localFilePath"></param>
        /// <returns></returns>
        public static async Task<BitmapImage> LoadImageFromWebAsync(string fileUrl, string localFilePath)
        {
            // The image is read back from localFilePath after the download has written it there. A
            // false download result gives null.
            if (await DownloadAsync(fileUrl, localFilePath))
            {
                var result = new BitmapImage();
                result.BeginInit();
                result.CacheOption = BitmapCacheOption.OnLoad;
                using (Stream stream = new MemoryStream(File.ReadAllBytes(localFilePath)))
                {
                    result.StreamSource = stream;
                    result.EndInit();

                    result.Freeze();
                }
                return result;
            }

            return null;
        }

        /// <summary>
        /// 下载文件,返回下载是否结束
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static async Task<bool> DownloadAsync(string url, string filePath)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            try
            {
                var bytes = await RestSharpUtil.DownloadAsync(url, null);
                // FileMode.Create overwrites any existing file at filePath.
                using (FileStream stream = new FileStream(filePath, FileMode.Create))
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                return true;
            }
            catch (WebException ex)
            {
                // Only WebException is turned into false. Other errors, including file-write
                // failures, reach the caller.
                Log.Debug(ex.Message, ex);
                return false;
            }
        }
    }
}
