/*
 * Records one use of a class activity in a classroom and curriculum, with begin and end timestamps
 * and an answer-check count.
 */
namespace Teaching.ApiHub.Model.ClassActivity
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
