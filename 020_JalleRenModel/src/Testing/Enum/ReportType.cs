/*
 * Marks whether a report includes images.
 */
namespace JalleRen.Model.Testing.Enum
{
    public enum ReportType
    {
        NoImage,
        Image
    }
}
