/*
 * Filter for the lecture list that adds user, course, textbook and catalog fields plus NetPad and
 * Leaf flags to the CurrentPage and PageSize inherited from Pagination.
 */
namespace JalleRen.ApiHub.Model.Lecture
{
    public class LectureCondition : Pagination
    {
        public string UserId { get; set; }

        public int CourseId { get; set; }

        public int TextbookId { get; set; }

        public int CatalogId { get; set; }

        public string CatalogPath { get; set; }

        public bool NetPad { get; set; }

        public bool Leaf { get; set; }
    }
}
