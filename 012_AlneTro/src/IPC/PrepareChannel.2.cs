using System;
using System.ServiceModel;
using JalleRen.IPC;

namespace AlneTro.IPC
{
    /// <summary>
    /// One shared instance serves every caller, and Reentrant lets it take calls while making its
    /// own outbound calls.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class PrepareChannel : Teaching2PrepareLessonChannel
    {
        /// <summary>
        /// Always answers with an empty string whatever the request name.
        /// </summary>
        public override string BothWayMessage(string name, string args)
        {
            App.Log.Debug($"IPC，收到请求 start，name：{name}，args：{args}");
            var result = string.Empty;
            App.Log.Debug($"IPC，收到请求 finsih，name：{name}，args：{args}，返回数据：{result}");
            return result;
        }
    }
}
