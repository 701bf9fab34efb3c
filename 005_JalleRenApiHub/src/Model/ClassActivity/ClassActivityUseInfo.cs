/*
 * Holds one class activity usage record: classroom, curriculum, activity kind, begin and end
 * timestamps, and an answer-check count.
 */
namespace JalleRen.ApiHub.Model.ClassActivity
{
    public class ClassActivityUseInfo
    {
        public string ClassroomId { get; set; }

        public int CurriculumId { get; set; }

        public ClassActivityType ClassActivityType { get; set; }

        public long BeginTimestamp { get; set; }

        public long EndTimestamp { get; set; }

        public int CheckAnswerCount { get; set; }
    }
}
