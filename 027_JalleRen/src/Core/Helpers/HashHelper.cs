using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JalleRen.Core.Helpers
{
    /// <summary>
    /// 哈希辅助类，结果为大写十六进制字符串
    /// </summary>
    public static class HashHelper
    {
        public static string MD5String(string str)
        {
            using (var md5 = MD5.Create())
            {
                // Hashes the UTF-8 bytes, so the same text gives another hash under another
                // encoding. A null str throws.
                return ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(str)));
            }
        }

        public static string MD5File(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                return ToHexString(md5.ComputeHash(stream));
            }
        }

        public static string SHA1File(string path)
        {
            using (var sha1 = SHA1.Create())
            using (var stream = File.OpenRead(path))
            {
                return ToHexString(sha1.ComputeHash(stream));
            }
        }

        private static string ToHexString(byte[] buf)
        {
            // BitConverter gives "0A-1B"; dropping the dashes gives "0A1B". That is 32 characters
            // for MD5 and 40 for SHA-1.
            return BitConverter.ToString(buf).Replace("-", "");
        }
    }
}
