/*
 * Caches one RSACryptoServiceHelper per public key, keyed by the MD5 string of the key text, so
 * Build calls with the same key share one instance. The default key is read once from an
 * application resource in the static constructor. Default returns the cached helper for that key.
 */
namespace JalleRen.Core.Helpers
{
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Resources;
  using System.Xml;

  public static class RSACryptoBuilder
  {
    private const string MivevoRsaPublicKeyXmlRelativePath = @"Resources/Secret/MivevoRsaPublicKey.xml";
    private static readonly Dictionary<string, RSACryptoServiceHelper> RSACryptoServices;
    private static readonly string DefaultPublicKey;

    static RSACryptoBuilder()
    {
      RSACryptoServices = new Dictionary<string, RSACryptoServiceHelper>();
      DefaultPublicKey = LoadDefaultPublicKey();
    }

    public static RSACryptoServiceHelper Default => Build(DefaultPublicKey);

    private static string LoadDefaultPublicKey()
    {
      StreamResourceInfo file = Application.GetResourceStream(new System.Uri(MivevoRsaPublicKeyXmlRelativePath, System.UriKind.Relative));
      XmlDocument publicKeyXmlDocument = new XmlDocument();
      publicKeyXmlDocument.Load(file.Stream);

      // InnerXml yields the key as XML text, which Build hashes and the helper imports.
      return publicKeyXmlDocument.InnerXml;
    }

    public static RSACryptoServiceHelper Build(string publicKey)
    {
      var hashCode = HashHelper.MD5String(publicKey);
      if (!RSACryptoServices.ContainsKey(hashCode))
      {
        RSACryptoServiceHelper rSACryptoServiceHelper = new RSACryptoServiceHelper(publicKey);
        RSACryptoServices.Add(hashCode, rSACryptoServiceHelper);
      }

      return RSACryptoServices[hashCode];
    }
  }
}
