/*
 * Wraps an RSACryptoServiceProvider that encrypts with a public key supplied as XML, returning raw
 * bytes, or a Base64 string for UTF-8 text input.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Teaching.Core.Helpers
{
    /// <summary>
    /// RSA非对称加密
    /// </summary>
    public class RSACryptoServiceHelper
    {
        readonly RSACryptoServiceProvider RSACryptoServiceProvider;

        string publicKey;
        /// <summary>
        /// 公钥
        /// </summary>
        public string PublicKey
        {
            get { return publicKey; }
            //赋值公钥需要时间比较久
            set
            {
                publicKey = value;
                RSACryptoServiceProvider.FromXmlString(publicKey);
            }
        }

        public RSACryptoServiceHelper()
        {
            // Without a key, PublicKey stays null and Encrypt throws until PublicKey is assigned.
            RSACryptoServiceProvider = new RSACryptoServiceProvider();
        }

        public RSACryptoServiceHelper(string publicKey)
        {
            RSACryptoServiceProvider = new RSACryptoServiceProvider();
            PublicKey = publicKey;
        }

        public string Encrypt(string str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            return Convert.ToBase64String(Encrypt(bytes));
        }

        public byte[] Encrypt(byte[] data)
        {
            if (string.IsNullOrWhiteSpace(PublicKey))
            {
                throw new Exception("公钥不存在");
            }

            // Passing false selects PKCS#1 v1.5 padding, which limits input to the key size in
            // bytes minus 11, e.g. 245 bytes for a 2048-bit key; longer data makes the provider
            // throw.
            return RSACryptoServiceProvider.Encrypt(data, false);
        }
    }
}
