/*
 * Text recognized by OCR together with a language value for it.
 */
namespace Teaching.ApiHub.Model.SnapshotSearch
{
    public class OcrText
    {
        public string Text { get; set; }
        public string Lang { get; set; }
    }
}
