/*
 * Lists the commands a test can be sent: start, end, report and close.
 */
namespace JalleRen.Model.MobileTeaching.Testing.Enum
{
    public enum TestingStatusCommand
    {
        Start,
        End,
        Report,
        /// <summary>
        /// 由于老师在主板端提前结束并删除了试卷导致的需要发布退出命令
        /// </summary>
        Close
    }
}
