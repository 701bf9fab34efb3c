/*
 * Reads and writes key/value pairs in an INI file through the Windows profile-string API. One
 * shared instance is bound to config.ini in the application's base directory. ReadOrSave combines
 * a read with a write, so a missing key gets its default saved on first use.
 */
namespace JalleRen.Core.Helpers
{
  using System;
  using System.Runtime.InteropServices;
  using System.Text;

  public class IniUitl
  {
    public string path;
    private static readonly int StringBufferSize = 256;

    private static IniUitl _BaseConfig;

    // 声明INI文件的写操作函数 WritePrivateProfileString()
    [DllImport("kernel32")]
    private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

    // 声明INI文件的读操作函数 GetPrivateProfileString()
    [DllImport("kernel32")]
    private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

    public static IniUitl BaseConfig
    {
      get
      {
        if (_BaseConfig == null)
        {
          // Created on first access and reused after that, so every BaseConfig caller shares this
          // one file path.
          _BaseConfig = new IniUitl(AppDomain.CurrentDomain.BaseDirectory + "config.ini");
        }
        return _BaseConfig;
      }
    }

    public IniUitl(string iniPath)
    {
      path = iniPath;
    }

    public void Writevalue(string Section, string Key, string value)
    {
      if (WritePrivateProfileString(Section, Key, value, path) == 0)
      {
        Console.WriteLine("写入ini文件失败");
      }
    }

    public string Readvalue(string Section, string Key)
    {
      StringBuilder stringBuilder = new StringBuilder(StringBufferSize);
      // The buffer holds 256 characters, so a longer value comes back cut to 255; a missing
      // section or key yields the empty default.
      GetPrivateProfileString(Section, Key, "", stringBuilder, StringBufferSize, path);
      return stringBuilder.ToString();
    }

    public string ReadOrSave(string Section, string Key, string DefaultValue)
    {
      string result = Readvalue(Section, Key);
      // An empty stored value counts as missing: reading an absent key with default "1" writes "1"
      // to the file and returns it.
      if (string.IsNullOrEmpty(result))
      {
        Writevalue(Section, Key, DefaultValue);
        return DefaultValue;
      }
      return result;
    }
  }
}
