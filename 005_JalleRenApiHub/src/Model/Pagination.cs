/*
 * Paging fields shared by list conditions such as LectureCondition and TutorialCondition.
 */
namespace JalleRen.ApiHub.Model
{
    public class Pagination
    {
        public int CurrentPage { get; set; }

        public int PageSize { get; set; }
    }
}
