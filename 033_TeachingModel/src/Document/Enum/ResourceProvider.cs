namespace Teaching.Model.Document.Enum
{
    /// <summary>
    /// 资源来源类型
    /// </summary>
    public enum ResourceProvider
    {
        /// <summary>
        /// Numeric values are fixed so stored or sent numbers keep their meaning.
        /// </summary>
        ZXXK = 0, // 第四代ZXXK
        I_CLASS = 1, // 第四代爱课堂
        QBM = 2, // 智学选课包
        ZU_JUAN = 3, //第四代组卷平台
        IFLYTEK_ANHUI = 4 // 安徽讯飞资源
    }
}
