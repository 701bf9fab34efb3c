using System.ServiceModel;
using JalleRenIPC.Model;

namespace JalleRenIPC
{
    /// <summary>
    /// 消息通道
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IMessageChannel
    {
        /// <summary>
        /// 发送消息（单项）
        /// </summary>
        /// <param name="name"></param>
        /// <param name="args"></param>
        [OperationContract(IsOneWay = true)]
        void Message(string name, string args);

        /// <summary>
        /// 发送消息（双向）
        /// </summary>
        /// <param name="name"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        [OperationContract(IsOneWay = false)]
        string BothWayMessage(string name, string args);

        /// <summary>
        /// 反馈已经启动
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SetStatus(IPCChannelStatus status);
    }
}
