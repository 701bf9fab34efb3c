/*
 * Aggregates what is known about one English word: base info, a list of EnWordMeaning entries,
 * phrases, synonyms and SentenceGroup objects keyed by string, plus creation and update times as
 * long values.
 */
namespace JalleRen.ApiHub.Model.EnglishDictionary
{
    using System;
    using System.Collections.Generic;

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
        public Dictionary<string, SentenceGroup> SentenceGroup { get; set; }
        public List<Phrase> Phrases { get; set; }
        public List<Synonym> Synonyms { get; set; }
    }
}
