namespace Lecture.Model.Curriculum
{
    public class Classroom
    {
        /// <summary>
        /// ClassroomId
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// TeacherId
        /// </summary>
        public string TeacherId { get; set; }

        /// <summary>
        /// ClassId
        /// </summary>
        public int ClassId { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// 课节
        /// </summary>
        public JalleRen.Model.Curriculum.Curriculum Curriculum { get; set; }
    }
}
