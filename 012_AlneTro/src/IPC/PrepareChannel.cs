/*
 * Serves two-way requests from the teaching side over WCF, with one shared instance handling every
 * call under reentrant concurrency. BothWayMessage logs the request and always answers with an
 * empty string, whatever name and args it gets.
 */
using JalleRen.IPC;
using System.ServiceModel;

namespace AlneTro.IPC
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
            ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class PrepareChannel : Teaching2PrepareLessonChannel
    {
        public override string BothWayMessage(string name, string args)
        {
            App.Log.Debug($"IPC，收到请求 start，name：{name}，args：{args}");
            var result = string.Empty;
            App.Log.Debug($"IPC，收到请求 finsih，name：{name}，args：{args}，返回数据：{result}");
            return result;
        }
    }
}
