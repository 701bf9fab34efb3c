/*
 * Encrypts data with an RSA public key given as XML; setting PublicKey imports that key into the
 * provider. The parameterless constructor leaves a helper whose Encrypt throws until PublicKey is
 * set.
 */
namespace JalleRen.Core.Helpers
{
  using System;
  using System.Security.Cryptography;
  using System.Text;

  public class RSACryptoServiceHelper
  {
    private readonly RSACryptoServiceProvider RSACryptoServiceProvider;
    private string publicKey;

    public string PublicKey
    {
      get
      {
        return publicKey;
      }
      set
      {
        publicKey = value;
        RSACryptoServiceProvider.FromXmlString(publicKey);
      }
    }

    public RSACryptoServiceHelper()
    {
      RSACryptoServiceProvider = new RSACryptoServiceProvider();
    }

    public RSACryptoServiceHelper(string publicKey)
    {
      RSACryptoServiceProvider = new RSACryptoServiceProvider();
      PublicKey = publicKey;
    }

    public string Encrypt(string str)
    {
      byte[] raw = Encoding.UTF8.GetBytes(str);
      return Convert.ToBase64String(Encrypt(raw));
    }

    public byte[] Encrypt(byte[] data)
    {
      if (string.IsNullOrWhiteSpace(PublicKey))
      {
        throw new Exception("公钥不存在");
      }

      // false selects PKCS#1 v1.5 padding, which limits input to the key size in bytes minus 11,
      // e.g. 245 bytes for a 2048-bit key.
      return RSACryptoServiceProvider.Encrypt(data, false);
    }
  }
}
