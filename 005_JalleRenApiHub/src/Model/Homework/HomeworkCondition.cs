/*
 * Query filter for the homework list, using lower-case property names and index and size paging.
 */
namespace JalleRen.ApiHub.Model.Homework
{
    public class HomeworkCondition
    {
        public int sumClassCode { get; set; }

        public int courseId { get; set; }

        public int index { get; set; }

        public int size { get; set; }
    }
}
