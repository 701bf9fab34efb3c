/*
 * Selects which part of a window, if any, drags it.
 */
namespace JalleRen.Core.Unities
{
    /// <summary>
    /// 窗口可拖动的部分：标题栏、整个窗口，或不可拖动
    /// </summary>
    public enum DragMovePart
    {
        TitlePanel,
        All,
        None
    }
}
