/*
 * Reads and writes string values in an INI file through the Win32 private-profile calls, with one
 * instance per file path. BaseConfig lazily creates a shared instance for config.ini in the
 * application base directory, and ReadOrSave combines Readvalue and Writevalue to seed missing
 * keys with defaults.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Teaching.Core.Helpers
{
    public class IniUitl
    {
        public string path;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public IniUitl(string iniPath)
        {
            path = iniPath;
        }

        static IniUitl _BaseConfig;
        /// <summary>
        /// Readvalue allocates a buffer of this many characters, so a longer stored value comes
        /// back cut short.
        /// </summary>
        static  int StringBufferSize = 256;

        //config文件读取
        public static IniUitl BaseConfig
        {
            get {
                if (_BaseConfig==null)
                {
                    _BaseConfig = new IniUitl(AppDomain.CurrentDomain.BaseDirectory + "config.ini");
                }

                return _BaseConfig;
            }
        }
        public void Writevalue(string Section, string Key, string value)
        {

            // A zero return from the API means the write failed; the failure is only printed to
            // the console, not thrown.
            if (WritePrivateProfileString(Section, Key, value, this.path) == 0)
            {
                Console.WriteLine("写入ini文件失败");
            }
        }

        public string Readvalue(string Section, string Key)
        {
            StringBuilder sb = new StringBuilder(StringBufferSize);
            GetPrivateProfileString(Section, Key, "", sb, StringBufferSize, this.path);
            return sb.ToString();
        }

        public string ReadOrSave(string Section, string Key, string DefaultValue)
        {
            var setValue = Readvalue(Section,Key);
            // An absent key and a key stored with an empty value both read as empty, so either
            // case writes the default. For example, a missing key with default "1" stores "1" and
            // returns "1".
            if (String.IsNullOrEmpty(setValue))
            {
                Writevalue(Section,Key,DefaultValue);
                return DefaultValue;
            }

            return setValue;
        }

    }
}
