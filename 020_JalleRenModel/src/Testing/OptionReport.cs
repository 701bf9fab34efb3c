using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 课题选项
    /// </summary>
    public class OptionReport
    {
        /// <summary>
        /// 选项名称,如果是主观题，选项名则为标准答案
        /// </summary>
        public string optionName { get; set; }

        /// <summary>
        /// 选项描述
        /// </summary>
        public string optionDesc { get; set; }

        /// <summary>
        /// 是否是正确答案
        /// </summary>
        public bool correctAnswer { get; set; }

        /// <summary>
        /// 持该选项的学生列表
        /// </summary>
        public List<OptionStudent> optionStudents { get; set; }

        /// <summary>
        /// 提交人数
        /// </summary>
        public int studentCount { get; set; }

        /// <summary>
        /// 比例
        /// </summary>
        public double rate { get; set; }
    }
}
