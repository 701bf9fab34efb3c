/*
 * Contract for services that end a testing identified by its id.
 */
namespace JalleRen.Testing.Service.SubmitService
{
    internal interface IEndTestingService
    {
        void EndTesting(string testingId);
    }
}
