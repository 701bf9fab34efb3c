namespace JalleRenIPC
{
    /// <summary>
    /// Channel IDs name the named-pipe endpoints; process names are matched against running
    /// processes. Changing either side breaks the link between the two apps.
    /// </summary>
    public class Constant
    {
        /// <summary>
        /// 备课通道ID
        /// </summary>
        public const string PrepareLessonChannelId = "Mivevo.JalleRen.PrepareLesson";

        /// <summary>
        /// 授课通道ID
        /// </summary>
        public const string TeachingChannelId = "Mivevo.JalleRen.Teaching";

        /// <summary>
        /// 备课
        /// </summary>
        public const string PrepareLessonProcessName = "AlneTro";

        /// <summary>
        /// 授课
        /// </summary>
        public const string TeachingProcessName = "JalleRenServer";
    }
}
