using System.Collections.Generic;

namespace JalleRen.ApiHub.Model.EnglishDictionary
{
    /// <summary>
    /// 英语词典高频短语释义
    /// </summary>
    public class Phrase
    {
        /// <summary>
        /// 短语名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 释义
        /// </summary>
        public List<PhraseMeaning> Meanings { get; set; }
    }

    /// <summary>
    /// 英语词典高频短语释义
    /// </summary>
    public class PhraseMeaning
    {
        /// <summary>
        /// 翻译
        /// </summary>
        public string CnMean { get; set; }

        /// <summary>
        /// 英语释义
        /// </summary>
        public string EnMean { get; set; }

        /// <summary>
        /// 例句
        /// </summary>
        public List<PhraseSentence> Sentences { get; set; }
    }

    /// <summary>
    /// 英语词典高频短语释义,释义例句
    /// </summary>
    public class PhraseSentence
    {
        /// <summary>
        /// 英语
        /// </summary>
        public string En { get; set; }

        /// <summary>
        /// 翻译
        /// </summary>
        public string Cn { get; set; }
    }
}
