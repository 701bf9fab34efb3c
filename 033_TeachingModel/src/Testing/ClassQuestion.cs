using System.Collections.Generic;
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 试题
    /// </summary>
    public class ClassQuestion
    {
        /// <summary>
        /// Questions starts as an empty list so callers can add without a null check.
        /// </summary>
        public ClassQuestion()
        {
            Questions = new List<Question>();
        }

        /// <summary>
        /// Question UUID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 课堂流水号
        /// </summary>
        public string ClassroomId { get; set; }

        /// <summary>
        /// 课程ID
        /// </summary>
        public int CurriculumId { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public int ClassId { get; set; }

        /// <summary>
        /// 回答方式
        /// </summary>
        public AnswerType AnswerMethod { get; set; }

        /// <summary>
        /// 试题列表
        /// </summary>
        public List<Question> Questions { get; set; }
    }
}
