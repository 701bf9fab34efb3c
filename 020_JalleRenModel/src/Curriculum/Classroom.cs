/*
 * Holds one classroom session: its teacher and class, a status string, creation time and the
 * curriculum it belongs to.
 */
namespace JalleRen.Model.Curriculum
{
    public class Classroom
    {
        public string Id { get; set; }
        public string TeacherId { get; set; }
        public int ClassId { get; set; }

        /// <summary>
        /// 课堂状态
        /// CLOSE:课堂未创建，OPEN:已开始，ENDED:已结束
        /// </summary>
        public string Status { get; set; }

        public string CreateTime { get; set; }
        public Curriculum Curriculum { get; set; }
    }
}
