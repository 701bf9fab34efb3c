/*
 * Models a dictionary entry for an English word bound from JSON with Newtonsoft.Json: base info
 * with inflections, pronunciation symbols and audio, meanings, grouped example sentences, phrases
 * and synonyms. Most properties bind by their own names, while Exchange and Symbol use explicit
 * snake_case JSON keys. Symbol adds read-only helpers that pick a primary audio URL or its backup
 * and report whether a pronunciation is fully or partly present.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Teaching.ApiHub.Model.EnglishDictionary
{
    public class EnglishWord
    {
        public int Id { get; set; }
        public string Word { get; set; }
        public int Type { get; set; }
        public string FigureOssPath { get; set; }
        public long CreateDate { get; set; }
        public long UpdateDate { get; set; }
        public WordBaseInfo BaseInfo { get; set; }
        public List<EnWordMeaning> Meanings { get; set; }
        /// <summary>
        /// Keyed by a string, with each entry grouping example sentences under one meaning.
        /// </summary>
        public Dictionary<string, SentenceGroup> SentenceGroup { get; set; }
        public List<Phrase> Phrases { get; set; }
        public List<Synonym> Synonyms { get; set; }
    }

    /// <summary>
    /// Inflected forms of the word. Each list is bound to a snake_case JSON key, so renaming a
    /// property keeps the mapping, but changing an attribute string breaks it.
    /// </summary>
    public class Exchange
    {
        [JsonProperty("word_done")]
        public List<string> WordDone { get; set; }
        [JsonProperty("word_er")]
        public List<string> WordEr { get; set; }
        [JsonProperty("word_est")]
        public List<string> WordEst { get; set; }
        [JsonProperty("word_ing")]
        public List<string> WordIng { get; set; }
        [JsonProperty("word_noun")]
        public List<string> WordNoun { get; set; }
        [JsonProperty("word_past")]
        public List<string> WordPast { get; set; }
        [JsonProperty("word_pl")]
        public List<string> WordPL { get; set; }
        [JsonProperty("word_third")]
        public List<string> WordThird { get; set; }
    }

    public class Phrase
    {
        public string Name { get; set; }
        public List<PhraseMeaning> Meanings { get; set; }
    }

    public class PhraseMeaning
    {
        public string CnMean { get; set; }
        public string EnMean { get; set; }
        public List<PhraseSentence> Sentences { get; set; }
    }

    public class PhraseSentence
    {
        public string En { get; set; }
        public string Cn { get; set; }
    }


    public class Sentence
    {
        public int Id { get; set; }
        public string En { get; set; }
        public string Cn { get; set; }
        public string From { get; set; }
        public int TtsSize { get; set; }
        public string TtsUrl { get; set; }
    }

    public class SentenceGroup
    {
        public string Meaning { get; set; }
        public List<Sentence> Sentences { get; set; }
    }

    public class Symbol
    {
        [JsonProperty("ph_am")]
        public string PhAm { get; set; }

        [JsonProperty("ph_am_mp3")]
        public string PhAmMp3 { get; set; }
        [JsonProperty("ph_am_mp3_bk")]
        public string PhAmMp3Bk { get; set; }
        /// <summary>
        /// Falls back to the backup URL when the primary is null, empty or whitespace. For example,
        /// PhAmMp3 "  " with PhAmMp3Bk "b.mp3" yields "b.mp3". The backup is returned unchecked, so
        /// the result may still be null.
        /// </summary>
        public string PhAmMp3OrPhAmMp3Bk
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(PhAmMp3))
                    return PhAmMp3;
                else
                    return PhAmMp3Bk;
            }
        }
        /// <summary>
        /// Complete needs both the phonetic text and some audio, primary or backup, while Exist
        /// needs either one. With PhAm set and no audio, AmIsComplete is false but AmIsExist is
        /// true.
        /// </summary>
        public bool AmIsComplete { get { return IsComplete(PhAm, PhAmMp3OrPhAmMp3Bk); } }
        public bool AmIsExist { get { return IsExist(PhAm, PhAmMp3OrPhAmMp3Bk); } }

        [JsonProperty("ph_en")]
        public string PhEn { get; set; }

        [JsonProperty("ph_en_mp3")]
        public string PhEnMp3 { get; set; }
        [JsonProperty("ph_en_mp3_bk")]
        public string PhEnMp3Bk { get; set; }
        public string PhEnMp3OrPhEnMp3Bk
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(PhEnMp3))
                    return PhEnMp3;
                else
                    return PhEnMp3Bk;
            }
        }
        /// <summary>
        /// Same rules as the American pair, applied to PhEn and its audio fallback.
        /// </summary>
        public bool EnIsComplete { get { return IsComplete(PhEn, PhEnMp3OrPhEnMp3Bk); } }
        public bool EnIsExist { get { return IsExist(PhEn, PhEnMp3OrPhEnMp3Bk); } }

        [JsonProperty("ph_tts_mp3")]
        public string PhTtsMp3 { get; set; }
        [JsonProperty("ph_tts_mp3_bk")]
        public string PhTtsMp3Bk { get; set; }
        /// <summary>
        /// TTS audio uses the same primary-then-backup choice but has no completeness checks.
        /// </summary>
        public string PhTtsMp3OrPhTtsMp3Bk
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(PhTtsMp3))
                    return PhTtsMp3;
                else
                    return PhTtsMp3Bk;
            }
        }

        /// <summary>
        /// Whitespace-only strings count as missing in both checks.
        /// </summary>
        private bool IsComplete(string ph, string phMp3)
        {
            return (!string.IsNullOrWhiteSpace(ph) && !string.IsNullOrWhiteSpace(phMp3));
        }

        private bool IsExist(string ph, string phMp3)
        {
            return (!string.IsNullOrWhiteSpace(ph) || !string.IsNullOrWhiteSpace(phMp3));
        }
    }

    public class Synonym
    {
        public string WordClass { get; set; }
        /// <summary>
        /// Bound from a JSON object in which each string key maps to a list of strings.
        /// </summary>
        public Dictionary<string, List<string>> Meanings { get; set; }
    }

    public class WordBaseInfo
    {
        public string WordName { get; set; }
        public List<string> CaseTransformers { get; set; }
        public Exchange Exchange { get; set; }
        public List<BaseMeaning> Meanings { get; set; }
        public Symbol Symbol { get; set; }
    }
}
