/*
 * Commands sent across the IPC link; each returns nothing and takes at most one string argument.
 */
namespace JalleRen.IPC.Message
{
    /// <summary>
    /// 备课——>授课 的命令：命令名是方法名（nameof），参数是字符串（课程Id或JSON）
    /// </summary>
    public interface ITeachingCommond
    {
        void StartTeaching();

        void LoadCurriculum(string courseId);

        void ShowUI();

        void Quit(string windowLocation);

        void Preview(string document);
    }
}
