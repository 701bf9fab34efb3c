/*
 * Contract for services that record a student's submission of a whole testing.
 */
namespace JalleRen.Testing.Service.SubmitService
{
    internal interface ISubmitTestingService
    {
        void StudentSubmitTesting(string testingId, string studentId);
    }
}
