/*
 * Names shared by both clients: the process names used to detect each client, and the pipe path
 * segments at which each channel's endpoint is hosted.
 */
namespace JalleRen.IPC
{
    public class Constant
    {
        /// <summary>
        /// 备授课客户端进程名称
        /// </summary>
        public const string PrepareLessonProcessName = "AlneTro";
        /// <summary>
        /// 授课客户端进程名称
        /// </summary>
        public const string TeachingProcessName = "JalleRenServer";

        public const string PrepareLessonChannelId = "Mivevo.JalleRen.PrepareLesson";
        public const string TeachingChannelId = "Mivevo.JalleRen.Teaching";
    }
}
