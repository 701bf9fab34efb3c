using System.ServiceModel;
using JalleRenIPC.Model;

namespace JalleRenIPC
{
    /// <summary>
    /// 授课——>备课
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface ITeaching2PrepareLessonChannel : IMessageChannel
    {
    }
}
