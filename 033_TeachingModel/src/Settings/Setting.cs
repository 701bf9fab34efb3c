namespace Teaching.Model.Settings
{
    /// <summary>
    /// key/value值
    /// </summary>
    public class Setting
    {
        /// <summary>
        /// key
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Parameterless form for deserialization.
        /// </summary>
        public Setting()
        {}
        /// <summary>
        /// Both key and value are stored as given; null is not checked.
        /// </summary>
        public Setting(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
