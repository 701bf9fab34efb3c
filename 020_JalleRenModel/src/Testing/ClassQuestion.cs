using JalleRen.Model.Testing.Enum;
using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 有课堂课习
    /// </summary>
    public class ClassQuestion
    {
        /// <summary>
        /// ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 课堂互动ID
        /// </summary>
        public string ClassroomId { get; set; }

        /// <summary>
        /// 所用课程
        /// </summary>
        public int CurriculumId { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        public int ClassId { get; set; }

        /// <summary>
        /// 答题类型
        /// </summary>
        public AnswerType AnswerMethod { get; set; }

        /// <summary>
        /// 问题列表
        /// </summary>
        public List<Question> Questions { get; set; }

        /// <summary>
        /// Questions starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public ClassQuestion()
        {
            Questions = new List<Question>();
        }
    }
}
