/*
 * Decides whether each client is running by requiring two signs together: a process with the
 * expected name exists, and the named mutex for that client can be opened through MutexUtil.
 */
using System.Diagnostics;

namespace JalleRen.IPC.MessageUtil
{
    public static class ClientRunningStatusUtil
    {
        /// <summary>
        /// 授课客户端是否运行
        /// </summary>
        public static bool TeachingIsRuning()
        {
            // Both checks must pass; && skips the mutex lookup when no process by that name
            // exists.
            return ProcessIsRuning(Constant.TeachingProcessName) && IsExistTeachingMutex();
        }

        /// <summary>
        /// 备授课客户端是否运行
        /// </summary>
        public static bool PrepareLessonIsRuning()
        {
            return ProcessIsRuning(Constant.PrepareLessonProcessName) && IsExistPrepareLessonMutex();
        }

        /// <summary>
        /// 进程是否运行
        /// </summary>
        private static bool ProcessIsRuning(string processName)
        {
            bool result = false;

            // GetProcessesByName matches names without the ".exe" extension and looks only at the
            // local machine.
            if (Process.GetProcessesByName(processName).Length > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        ///  如果当前 课堂进程 存在，则返回 true
        /// </summary>
        private static bool IsExistTeachingMutex()
        {
            // The enum member's name is used as the mutex name. MutexUtil hashes it, so this
            // matches a mutex created by MutexUtil.CreateMutex with the same name.
            return MutexUtil.IsMutexExist(MutexName.MIVEVO_JalleRenServer.ToString());
        }

        /// <summary>
        /// 如果当前 备课进程 存在，则返回 true
        /// </summary>
        private static bool IsExistPrepareLessonMutex()
        {
            return MutexUtil.IsMutexExist(MutexName.MIVEVO_AlneTro.ToString());
        }

        /// <summary>
        /// 强制关闭进程
        /// </summary>
        private static void KillProcess(string processName)
        {
            foreach (Process item in Process.GetProcessesByName(processName))
            {
                item.Kill();
            }
        }
    }
}
