/*
 * Converts an RSA public key between two encodings: Base64 DER SubjectPublicKeyInfo and the XML
 * RSAKeyValue form. Each direction pulls out the modulus and exponent as big integers and
 * re-encodes them with BouncyCastle. The two methods share no state, and either can be called on
 * its own.
 */
using System;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Math;
using System.Xml;
using Org.BouncyCastle.Asn1;
using System.Runtime.Caching;

namespace JalleRen.Core.Util
{
    /// <summary>
    /// 公钥格式 RSA Java => RSA .NET
    /// </summary>
    public static class RSAKeyConvertUtil
    {
        /// <summary>
        /// Java-RSA 公钥 =》 .Net 公钥
        /// </summary>
        public static string RSAPublicKeyJava2Dotnet(string publicKey)
        {
            // Null, empty or whitespace-only input is rejected before any Base64 decoding is
            // attempted.
            if (string.IsNullOrWhiteSpace(publicKey))
            {
                throw new ArgumentNullException("publicKey不存在");
            }
            // The bytes are parsed as an ASN.1 SubjectPublicKeyInfo. The cast throws if the key
            // inside is not an RSA key.
            var param = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
            // ToByteArrayUnsigned drops the leading 0x00 sign byte that a signed encoding adds
            // when the top bit is set. For example, a modulus starting 0x80 is written as 0x80,
            // not 0x00 0x80.
            var modulus = Convert.ToBase64String(param.Modulus.ToByteArrayUnsigned());
            var exponent = Convert.ToBase64String(param.Exponent.ToByteArrayUnsigned());
            // Only Modulus and Exponent are emitted, so the XML describes a public key only.
            return "<RSAKeyValue><Modulus>" + modulus + "</Modulus><Exponent>" + exponent + "</Exponent></RSAKeyValue>";
        }

        /// <summary>
        /// .Net-RSA 公钥 =》 Java 公钥
        /// </summary>
        public static string RSAPublicKeyDotnet2Java(string publicKey)
        {
            if (string.IsNullOrWhiteSpace(publicKey))
            {
                throw new ArgumentNullException("publicKey不存在");
            }
            var doc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the XML are not fetched while
            // loading.
            doc.XmlResolver = null;
            doc.LoadXml(publicKey);

            // The first matching element is used. Sign 1 makes the decoded bytes read as a
            // positive big-endian number, which matches what the other method writes.
            var m = new BigInteger(1, Convert.FromBase64String(doc.DocumentElement.GetElementsByTagName("Modulus")[0].InnerText));
            var p = new BigInteger(1, Convert.FromBase64String(doc.DocumentElement.GetElementsByTagName("Exponent")[0].InnerText));
            var publicKeyParam = new RsaKeyParameters(false, m, p);
            // Wraps the key with the RSA algorithm identifier, so the DER output has the same
            // layout that RSAPublicKeyJava2Dotnet parses.
            var publicInfo = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo((AsymmetricKeyParameter)publicKeyParam);
            return Convert.ToBase64String(publicInfo.ToAsn1Object().GetDerEncoded());
        }

    }
}
