using JalleRen.Model.Testing.Enum;
using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 供选项使用的学生结构
    /// 也能用于主观题
    /// </summary>
    public class OptionStudent
    {
        /// <summary>
        /// 学生ID
        /// </summary>
        public string studentId { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string studentName { get; set; }

        /// <summary>
        /// 该学生本题对/错
        /// 只有提交的学生有该属性
        /// 当前存在 "0 / 1/ -1"分别代表"错、对、部分对
        /// </summary>
        public double correctRate { get; set; }

        /// <summary>
        /// 得分
        /// </summary>
        public double score { get; set; }

        /// <summary>
        /// 图片url
        /// </summary>
        public string storageId { get; set; }

        /// <summary>
        /// 是否在线
        /// </summary>
        public bool online { get; set; }

        /// <summary>
        /// 是否作答了
        /// </summary>
        public bool answered { get; set; }

        /// <summary>
        /// 全部答案每个答案的状态
        /// </summary>
        public List<StudentAnswerState> studentAnswers { get; set; }

        /// <summary>
        /// 主观题类型
        /// </summary>
        public SubjectiveAnswerType subjectiveAnswerType { get; set; }
    }
}
