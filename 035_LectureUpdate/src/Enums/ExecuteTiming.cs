/*
 * Declared in order, so Before is 0, Normal 1 and After 2.
 */
namespace Lecture.Update.Enums
{
    /// <summary>
    /// 更新策略中文件的执行时机（timing）。
    /// </summary>
    public enum ExecuteTiming
    {
        Before,
        Normal,
        After
    }
}
