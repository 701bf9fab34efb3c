/*
 * Add is 0, the default value of an unset OperateType.
 */
namespace Lecture.Update.Enums
{
    /// <summary>
    /// 更新策略中文件的操作类型（operate_type）。
    /// </summary>
    public enum OperateType
    {
        Add,
        Update,
        Remove,
        Run
    }
}
