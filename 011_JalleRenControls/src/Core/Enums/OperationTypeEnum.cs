namespace JalleRen.Controls.Core.Enums
{
    /// <summary>
    /// 页面打开标签时声明的操作类型（"opentab" 的 OperationType，缺省为 "None"）
    /// </summary>
    public enum OperationTypeEnum
    {
        None,
        JX,
        CLASS,
        TEACH
    }
}
