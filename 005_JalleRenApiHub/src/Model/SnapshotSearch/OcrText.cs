namespace JalleRen.ApiHub.Model.SnapshotSearch
{
    /// <summary>
    /// ocr识别结果
    /// </summary>
    public class OcrText
    {
        public string Text { get; set; }
        /// <summary>
        /// 语言
        /// </summary>
        public string Lang { get; set; }
    }
}
