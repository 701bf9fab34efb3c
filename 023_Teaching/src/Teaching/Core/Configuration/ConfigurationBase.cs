namespace Teaching.Core.Configuration
{
    /// <summary>
    /// 配置基类
    /// </summary>
    /// <remarks>
    /// 此类提供配置文件的基本读写方法
    /// </remarks>
    public abstract class ConfigurationBase
    {
        /// <summary>
        /// 获取指定值
        /// </summary>
        /// <param name="valueName">要获取的值名称.</param>
        public abstract string GetStringValue(string valueName);

        /// <summary>
        /// 获取指定值
        /// </summary>
        /// <param name="valueName">要获取的值名称.</param>
        /// <param name="defalutValue">当获取的对象不存在时返回默认值.</param>
        public abstract string GetStringValue(string valueName, string defalutValue);


        /// <summary>
        /// 获取指定子配置项下的值
        /// </summary>
        /// <param name="keyName">子配置项</param>
        /// <param name="valueName">要获取的值名称.</param>
        public abstract string GetStringValueFromSubKey(string keyName, string valueName);

        /// <summary>
        /// 获取指定子配置项下的值
        /// </summary>
        /// <param name="keyName">子配置项</param>
        /// <param name="valueName">要获取的值名称.</param>
        /// <param name="defalutValue">当获取的对象不存在时返回默认值.</param>
        public abstract string GetStringValueFromSubKey(string keyName, string valueName, string defalutValue);



        /// <summary>
        /// 存储值到指定子配置项
        /// </summary>
        /// <param name="keyName">子配置项</param>
        /// <param name="valueName">值名称</param>
        /// <param name="value">值.</param>
        public abstract void SetValue(string keyName, string valueName, object value);

        /// <summary>
        /// 存储值
        /// </summary>
        /// <param name="valueName">值名称</param>
        /// <param name="value">值.</param>
        public abstract void SetValue(string valueName, object value);


        /// <summary>
        /// 清除指定配置
        /// </summary>
        public abstract void DeleteValue(params string[] names);


        /// <summary>
        /// 获取值，如果不存在，则将值保存后返回.
        /// </summary>
        /// <param name="valueName">值名称.</param>
        /// <param name="value">将要保存的值.</param>
        /// <returns>获取的值.</returns>
        public string GetOrSet(string valueName, string value)
        {
            // This relies on GetStringValue returning null when the value is missing. A stored
            // empty string counts as present and is returned.
            string setting = GetStringValue(valueName);
            if (setting != null)
            {
                return setting;
            }
            // Reading and writing are separate steps. Two callers racing here may both write, and
            // the last write wins.
            SetValue(valueName, value);
            return value;
        }
    }
}
