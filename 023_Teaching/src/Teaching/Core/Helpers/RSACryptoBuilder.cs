/*
 * Hands out RSACryptoServiceHelper instances cached by the MD5 of their public key text, so each
 * distinct key builds its provider once. The default key is read during type initialization from a
 * bundled XML resource, and Default returns its cached helper.
 */
using System.Collections.Generic;

namespace Teaching.Core.Helpers
{
    public static class RSACryptoBuilder
    {
        const string MivevoRsaPublicKeyXmlRelativePath = @"Resources/Secret/MivevoRsaPublicKey.xml";

        static readonly Dictionary<string, RSACryptoServiceHelper> RSACryptoServices;
        static readonly string DefaultPublicKey;

        static RSACryptoBuilder()
        {
            RSACryptoServices = new Dictionary<string, RSACryptoServiceHelper>();
            DefaultPublicKey = LoadDefaultPublicKey();
        }

        public static RSACryptoServiceHelper Default => Build(DefaultPublicKey);

        private static string LoadDefaultPublicKey()
        {
            var rsaKeyFile = System.Windows.Application.GetResourceStream(new System.Uri(MivevoRsaPublicKeyXmlRelativePath, System.UriKind.Relative));

            var xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(rsaKeyFile.Stream);

            return xmlDoc.InnerXml;
        }

        public static RSACryptoServiceHelper Build(string publicKey)
        {
            var md5 = HashHelper.MD5String(publicKey);

            // Identical key strings share one helper; keys that differ only in whitespace hash
            // differently and get separate entries.
            if (!RSACryptoServices.ContainsKey(md5))
            {
                var rsaCryptoServiceHelper = new RSACryptoServiceHelper(publicKey);
                RSACryptoServices.Add(md5, rsaCryptoServiceHelper);
            }

            return RSACryptoServices[md5];
        }
    }

}
