using System.Configuration;
using System.Security.AccessControl;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Microsoft.Win32;
using JalleRen.Core.Extensions;
using JalleRen.Core.Util;
using YamlDotNet.Serialization;

namespace JalleRen.Core.Configuration
{
    /// <summary>
    /// 配置
    /// </summary>
    public abstract class ConfigurationBase
    {
        /// <summary>
        /// 获取字符串值
        /// </summary>
        /// <param name="valueName"></param>
        /// <returns></returns>
        public abstract string GetStringValue(string valueName);
        /// <summary>
        /// 获取字符串值
        /// </summary>
        /// <param name="valueName"></param>
        /// <returns></returns>
        public abstract string GetStringValue(string valueName, string defalutValue);
        /// <summary>
        /// 获取字符串值
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="valueName"></param>
        /// <returns></returns>
        public abstract string GetStringValueFromSubKey(string keyName, string valueName);
        /// <summary>
        /// 获取字符串值
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="valueName"></param>
        /// <param name="defalutValue"></param>
        /// <returns></returns>
        public abstract string GetStringValueFromSubKey(string keyName, string valueName, string defalutValue);

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="valueName"></param>
        /// <param name="value"></param>
        public abstract void SetValue(string keyName, string valueName, object value);
        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="valueName"></param>
        /// <param name="value"></param>
        public abstract void SetValue(string valueName, object value);
        /// <summary>
        /// 删除值
        /// </summary>
        /// <param name="names"></param>
        public abstract void DeleteValue(params string[] names);

        /// <summary>
        /// 获取值（如果为空，则设置新值）
        /// </summary>
        /// <param name="valueName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetOrSet(string valueName, string value)
        {
            // Only null counts as missing. A stored empty string is returned as it is and never
            // replaced.
            string v = GetStringValue(valueName);
            if (v != null)
            {
                return v;
            }
            else
            {
                // The read and the write are two separate steps, so two callers running at once
                // can both find null and both write a value.
                this.SetValue(valueName, value);
                return value;
            }
        }
    }
}
