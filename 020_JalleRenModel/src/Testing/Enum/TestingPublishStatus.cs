/*
 * Stages of publishing a test: before, during and after.
 */
namespace JalleRen.Model.Testing.Enum
{
    public enum TestingPublishStatus
    {
        BeforePublish,
        Publishing,
        AfterPublish
    }
}
