namespace Lecture.Model.Curriculum
{
    /// <summary>
    /// Result of creating a lesson, linking the new lesson id to its classroom.
    /// </summary>
    public class CurriculumCreateResult
    {
        /// <summary>
        /// LectureId
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// ClassroomId
        /// </summary>
        public string ClassroomId { get; set; }

    }
}
