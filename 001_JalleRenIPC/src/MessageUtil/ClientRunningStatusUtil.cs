/*
 * Reports whether the teaching client or the prepare-lesson client is running by requiring two
 * signals at once: at least one local process with the expected name from Constant, and a positive
 * answer from ApplicationManager. The channel status getters call these checks to demote a Ready
 * status to Closed.
 */
using System.Diagnostics;
using BaseCore.Manager;

namespace JalleRenIPC.MessageUtil
{
    /// <summary>
    /// 客户端运行状态帮助类
    /// </summary>
    public static class ClientRunningStatusUtil
    {
        /// <summary>
        /// 授课端是否运行
        /// </summary>
        /// <returns></returns>
        public static bool TeachingIsRuning()
        {
            // The && short-circuits, so ApplicationManager is only consulted when a process with
            // that name exists.
            return ProcessIsRuning(Constant.TeachingProcessName) && IsExistTeachingMutex();
        }

        /// <summary>
        /// 备课端是否运行
        /// </summary>
        /// <returns></returns>
        public static bool PrepareLessonIsRuning()
        {
            return ProcessIsRuning(Constant.PrepareLessonProcessName) && IsExistPrepareLessonMutex();
        }

        /// <summary>
        /// 进程是否已经启动
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        private static bool ProcessIsRuning(string processName)
        {
            bool result = false;
            // GetProcessesByName takes the name without the .exe extension and searches only the
            // local machine.
            if (Process.GetProcessesByName(processName).Length > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 授课端是否启动
        /// </summary>
        /// <returns></returns>
        private static bool IsExistTeachingMutex()
        {
            return ApplicationManager.IsExistJalleRenServer();
        }

        /// <summary>
        /// 备课端是否启动
        /// </summary>
        /// <returns></returns>
        private static bool IsExistPrepareLessonMutex()
        {
            return ApplicationManager.IsExistAlneTro();
        }

        /// <summary>
        /// 关闭进程
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        private static void KillProcess(string processName)
        {
            var arrProcess = Process.GetProcessesByName(processName);
            // Kills every process with the name, and because no exception is caught, a failing
            // Kill stops the loop.
            foreach (var p in arrProcess)
            {
                p.Kill();
            }
        }
    }
}
