/*
 * Paged homework query keyed by course and sumClassCode, with index and size.
 */
namespace Teaching.ApiHub.Model.Homework
{
    public class HomeworkCondition
    {
        public int sumClassCode { get; set; }
        public int courseId { get; set; }
        public int index { get; set; }
        public int size { get; set; }
    }
}
