/*
 * Uses two named system mutexes to tell whether the background server and the launcher are
 * running. A process calls its Create method to claim its name, other processes call the matching
 * IsExist to check for it, and the owner calls Release on exit.
 */
using System.Threading;

namespace JalleRen.Core.Manager
{
    /// <summary>
    /// 应用程序管理器，用于管理应用程序的进程。
    /// </summary>
    public static class ApplicationManager
    {
        /// <summary>
        /// Both names must be identical in every process involved, since the check matches on the
        /// exact string.
        /// </summary>
        private const string JalleRenServerName = "c16f6b447d9d1175774203e6f1983ec4";
        private const string AlneTroName = "dda97eb80a0d46d99a717e9767c8ff2e";
        static Mutex JalleRenServerMutex;
        static Mutex AlneTroMutex;

        /// <summary>
        /// 创建互斥体
        /// </summary>
        public static bool CreateJalleRenServerMutex()
        {
            // res is false when the name already exists elsewhere; in that case this call does not
            // gain ownership even though initiallyOwned is true.
            JalleRenServerMutex = new Mutex(true, JalleRenServerName, out bool res);
            return res;
        }
        /// <summary>
        /// 获取互斥体，判断是否存在后台服务器程序
        /// </summary>
        public static bool IsExistJalleRenServer()
        {
            // True while any process holds the name open, whether or not it owns it.
            return Mutex.TryOpenExisting(JalleRenServerName, out Mutex _);
        }
        /// <summary>
        /// 释放互斥体
        /// </summary>
        public static void ReleaseJalleRenServerMutex()
        {
            // ReleaseMutex requires the calling thread to own the mutex, so this must run on the
            // thread that called Create and only after Create returned true, or it throws.
            JalleRenServerMutex?.ReleaseMutex();
            JalleRenServerMutex?.Dispose();
        }

        /// <summary>
        /// 创建互斥体
        /// </summary>
        public static bool CreateAlneTroMutex()
        {
            AlneTroMutex = new Mutex(true, AlneTroName, out bool res);
            return res;
        }
        /// <summary>
        /// 获取互斥体，判断是否存在启动器程序
        /// </summary>
        public static bool IsExistAlneTro()
        {
            return Mutex.TryOpenExisting(AlneTroName, out Mutex _);
        }
        /// <summary>
        /// 释放互斥体
        /// </summary>
        public static void ReleaseAlneTroMutex()
        {
            AlneTroMutex?.ReleaseMutex();
            AlneTroMutex?.Dispose();
        }

    }
}
