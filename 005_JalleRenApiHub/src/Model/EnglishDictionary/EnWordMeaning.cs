/*
 * One meaning of an English word, tied to the word through WordId, with creation and update times
 * stored as long values.
 */
namespace JalleRen.ApiHub.Model.EnglishDictionary
{
    public class EnWordMeaning
    {
        public int Id { get; set; }
        public int WordId { get; set; }
        public string Word { get; set; }
        public string Meaning { get; set; }
        public string WordClass { get; set; }
        public long CreateDate { get; set; }
        public long UpdateDate { get; set; }
    }
}
