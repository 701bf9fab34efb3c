namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 上传或更新的备课资源（也用作扣费的资源项）
    /// </summary>
    public class UpdatePrepareLessonDto
    {
        public long id { get; set; }

        public string type { get; set; }

        public string title { get; set; }

        public UploadFileDto uploadFile { get; set; }
    }

    /// <summary>
    /// 已上传到 OSS 的文件
    /// </summary>
    public class UploadFileDto
    {
        public string extension { get; set; }

        public string name { get; set; }

        /// <summary>
        /// OSS 中的相对路径
        /// </summary>
        public string relativePath { get; set; }

        public long size { get; set; }

        public string hash { get; set; }

        public string hashSha1 { get; set; }
    }

    /// <summary>
    /// 上传任务进度
    /// </summary>
    public class UpLoadProgressDto
    {
        /// <summary>
        /// 完成百分比，100 为完成
        /// </summary>
        public int Completed { get; set; }
    }
}
