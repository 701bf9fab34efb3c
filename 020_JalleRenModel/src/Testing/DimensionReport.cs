using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// Per-dimension class average plus the students' scores; lowercase property names match the
    /// JSON.
    /// </summary>
    public class DimensionReport
    {
        /// <summary>
        /// 维度编码
        /// </summary>
        public string dimensionType { get; set; }

        /// <summary>
        /// 维度名称
        /// </summary>
        public string dimensionName { get; set; }

        /// <summary>
        /// 维度学生平均得分
        /// </summary>
        public double classAvgScore { get; set; }

        /// <summary>
        /// 学生列表
        /// </summary>
        public List<OptionStudent> optionStudents { get; set; }
    }
}
