using System.Collections.Generic;

namespace JalleRen.ApiHub.Model.EnglishDictionary
{
    /// <summary>
    /// 英语词典例句分组
    /// </summary>
    public class SentenceGroup
    {
        /// <summary>
        /// 释义
        /// </summary>
        public string Meaning { get; set; }

        /// <summary>
        /// 例句
        /// </summary>
        public List<Sentence> Sentences { get; set; }
    }


    /// <summary>
    /// 英语词典例句
    /// </summary>
    public class Sentence
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 英语
        /// </summary>
        public string En { get; set; }

        /// <summary>
        /// 翻译
        /// </summary>
        public string Cn { get; set; }

        /// <summary>
        /// 来源
        /// </summary>
        public string From { get; set; }

        /// <summary>
        /// TTS音频大小
        /// </summary>
        public int TtsSize { get; set; }

        /// <summary>
        /// TTS音频地址
        /// </summary>
        public string TtsUrl { get; set; }
    }
}
