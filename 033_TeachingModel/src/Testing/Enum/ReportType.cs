namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 批阅图片：有图/无图
    /// </summary>
    public enum ReportType
    {
        // 批卡结果不包含图片
        NoImage,

        // 批卡结果包含图片
        Image
    }
}
