/*
 * Uses a named system mutex to detect another running updater instance.
 */
using System.Threading;

namespace Lecture.Update.Core.Manager
{
    //应用程序管理器
    class ApplicationManager
    {
        private const string JalleRenUpdateName = "35BDBE2FE168C2EF40C9A11A4EFE9C77";
        private static Mutex JalleRenUpdateMutex;

        //创建更新程序的Mutex互斥体，返回是否为新创建
        public static bool CreateJalleRenUpdateMutex()
        {
            bool b;
            // Requests initial ownership; the calling thread owns the mutex only when b comes back
            // true.
            JalleRenUpdateMutex = new Mutex(true, JalleRenUpdateName, out b);
            return b;
        }
        //判断当前进程实例是否已经存在
        public static bool IsExistJalleRenServer()
        {
            // Only tests whether the mutex exists; it does not take ownership.
            return Mutex.TryOpenExisting(JalleRenUpdateName, out Mutex m);
        }

        //释放Mutex互斥量
        public static void ReleaseJalleRenUpdateMutex()
        {
            // ReleaseMutex throws unless the calling thread owns the mutex.
            JalleRenUpdateMutex?.ReleaseMutex();
            JalleRenUpdateMutex?.Dispose();
        }
    }
}
