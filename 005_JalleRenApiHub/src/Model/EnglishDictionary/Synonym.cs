using System.Collections.Generic;

namespace JalleRen.ApiHub.Model.EnglishDictionary
{
    /// <summary>
    /// 近义词
    /// </summary>
    public class Synonym
    {
        /// <summary>
        /// 词性
        /// </summary>
        public string WordClass { get; set; }

        /// <summary>
        /// 释义
        /// </summary>
        public Dictionary<string, List<string>> Meanings { get; set; }
    }
}
