namespace JalleRen.Model.Document.Enum
{
    /// <summary>
    /// 资源提供商
    /// </summary>
    public enum ResourceProvider
    {
        /// <summary>
        /// 中小学学科网 ZXXK
        /// </summary>
        ZXXK,

        /// <summary>
        /// 爱课程
        /// </summary>
        I_CLASS,

        /// <summary>
        /// 全备课
        /// </summary>
        QBM,

        /// <summary>
        /// 组卷网
        /// </summary>
        ZU_JUAN,

        /// <summary>
        /// 科大讯飞安徽
        /// </summary>
        IFLYTEK_ANHUI
    }
}
