/*
 * Holds a word's inflected forms. Json.NET reads each one from a snake_case JSON key into a list,
 * so a form with several variants keeps all of them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalleRen.ApiHub.Model.EnglishDictionary
{
    public class Exchange
    {
        /// <summary>
        /// If a key is missing from the JSON, its list stays null, not empty, so check for null
        /// before iterating.
        /// </summary>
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
}
