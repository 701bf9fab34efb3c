using Newtonsoft.Json;

namespace JalleRen.ApiHub.Model.EnglishDictionary
{
    /// <summary>
    /// 英语词典符号信息
    /// </summary>
    public class Symbol
    {
        /// <summary>
        /// 美式音标
        /// </summary>
        [JsonProperty("ph_am")]
        public string PhAm { get; set; }

        /// <summary>
        /// 美式发音地址
        /// </summary>
        [JsonProperty("ph_am_mp3")]
        public string PhAmMp3 { get; set; }

        /// <summary>
        /// 美式发音地址2
        /// </summary>
        [JsonProperty("ph_am_mp3_bk")]
        public string PhAmMp3Bk { get; set; }

        /// <summary>
        /// 美式发音地址 或 美式发音地址2
        /// </summary>
        public string PhAmMp3OrPhAmMp3Bk => string.IsNullOrWhiteSpace(PhAmMp3) ? PhAmMp3Bk : PhAmMp3;

        /// <summary>
        /// 美式音标和发音可供下载
        /// </summary>
        public bool AmIsComplete => IsComplete(PhAm, PhAmMp3OrPhAmMp3Bk);

        /// <summary>
        /// 美式音标或发音可供下载
        /// </summary>
        public bool AmIsExist => IsExist(PhAm, PhAmMp3OrPhAmMp3Bk);

        /// <summary>
        /// 英式音标
        /// </summary>
        [JsonProperty("ph_en")]
        public string PhEn { get; set; }

        /// <summary>
        /// 英式发音地址
        /// </summary>
        [JsonProperty("ph_en_mp3")]
        public string PhEnMp3 { get; set; }

        /// <summary>
        /// 英式发音地址2
        /// </summary>
        [JsonProperty("ph_en_mp3_bk")]
        public string PhEnMp3Bk { get; set; }

        /// <summary>
        /// 英式发音地址 或 英式发音地址2
        /// </summary>
        public string PhEnMp3OrPhEnMp3Bk => string.IsNullOrWhiteSpace(PhEnMp3) ? PhEnMp3Bk : PhEnMp3;

        /// <summary>
        /// 英式音标和发音可供下载
        /// </summary>
        public bool EnIsComplete => IsComplete(PhEn, PhEnMp3OrPhEnMp3Bk);

        /// <summary>
        /// 英式音标或发音可供下载
        /// </summary>
        public bool EnIsExist => IsExist(PhEn, PhEnMp3OrPhEnMp3Bk);

        /// <summary>
        /// AI发音
        /// </summary>
        [JsonProperty("ph_tts_mp3")]
        public string PhTtsMp3 { get; set; }
        
        /// <summary>
        /// AI发音2
        /// </summary>
        [JsonProperty("ph_tts_mp3_bk")]
        public string PhTtsMp3Bk { get; set; }

        /// <summary>
        /// AI发音 或 AI发音2
        /// </summary>
        public string PhTtsMp3OrPhTtsMp3Bk => string.IsNullOrWhiteSpace(PhTtsMp3) ? PhTtsMp3Bk : PhTtsMp3;
        
        /// <summary>
        /// True only when both the phonetic text and an audio URL (primary or backup) are
        /// non-blank; whitespace-only counts as missing.
        /// </summary>
        private bool IsComplete(string ph, string phMp3) => !string.IsNullOrWhiteSpace(ph) && !string.IsNullOrWhiteSpace(phMp3);

        /// <summary>
        /// True when either the phonetic text or an audio URL is non-blank. For example, a phonetic
        /// with no audio gives IsExist true but IsComplete false.
        /// </summary>
        private bool IsExist(string ph, string phMp3) => !string.IsNullOrWhiteSpace(ph) || !string.IsNullOrWhiteSpace(phMp3);
    }
}
