using System.ServiceModel;
using JalleRen.IPC.Model;

namespace JalleRen.IPC
{
    /// <summary>
    /// 授课——>备课
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface ITeaching2PrepareLessonChannel : IMessageChannel
    {
    }
}
