using System.Collections.Generic;
using Newtonsoft.Json;
using JalleRen.Core.Util;

namespace JalleRen.ApiHub.Model.EnglishDictionary
{
    /// <summary>
    /// 英语词典基础信息
    /// </summary>
    public class WordBaseInfo
    {
        /// <summary>
        /// 单词名
        /// </summary>
        public string WordName { get; set; }

        /// <summary>
        /// 对应的各种格式(大小写)
        /// </summary>
        public List<string> CaseTransformers { get; set; }

        /// <summary>
        /// 词形变化
        /// </summary>
        public Exchange Exchange { get; set; }

        /// <summary>
        /// 释义
        /// </summary>
        public List<BaseMeaning> Meanings { get; set; }

        /// <summary>
        /// 符号信息
        /// </summary>
        public Symbol Symbol { get; set; }
    }
}
