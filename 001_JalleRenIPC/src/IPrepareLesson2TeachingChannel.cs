using System.ServiceModel;
using JalleRenIPC.Model;

namespace JalleRenIPC
{
    /// <summary>
    /// 备课——>授课
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IPrepareLesson2TeachingChannel : IMessageChannel
    {
        /// <summary>
        /// 获取授课信息
        /// </summary>
        /// <returns></returns>
        [OperationContract(IsOneWay = false)]
        TeachingInfo GetTeachingInfo();
    }
}
