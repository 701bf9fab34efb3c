namespace PowerPointAddIn.Model.Enum
{
    /// <summary>
    /// 学段
    /// </summary>
    public enum StageCodeEnum
    {
        SECONDARY_VOCATIONAL // 中职
    }

    /// <summary>
    /// 资源来源中的压缩包
    /// </summary>
    public enum ResourceSourceTypeEnum
    {
        MIVEVO_ZIP,
        UGC_XFS_ZIP
    }

    /// <summary>
    /// 资源格式
    /// </summary>
    public enum ResourceMimeTypeEnum
    {
        paper // 试卷
    }

    /// <summary>
    /// 资源类型
    /// </summary>
    public enum ResourceCommandTypeEnum
    {
        FOLDER // 文件夹
    }

    /// <summary>
    /// 平台资源排序
    /// </summary>
    public enum OrderByType
    {
        UPDATE_TIME_DESC, // 最新
        VIEW_COUNT_DESC // 最热
    }

    /// <summary>
    /// 可插入 PPT 的平台资源格式
    /// </summary>
    public enum MivevoResourceForPPTEnum
    {
        WORD,
        PPT
    }
}
