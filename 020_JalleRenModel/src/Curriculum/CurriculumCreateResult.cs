namespace JalleRen.Model.Curriculum
{
    /// <summary>
    /// Result of creating a curriculum, giving the curriculum Id and the classroom Id.
    /// </summary>
    public class CurriculumCreateResult
    {
        /// <summary>
        /// 课程ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 课堂ID
        /// </summary>
        public string ClassroomId { get; set; }
    }
}
