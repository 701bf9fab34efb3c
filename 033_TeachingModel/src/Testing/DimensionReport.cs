using System.Collections.Generic;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// Per-dimension class statistics; property names are lowercase to match the JSON keys
    /// directly.
    /// </summary>
    public class DimensionReport
    {
        /// <summary>
        /// 维度类型
        /// </summary>
        public string dimensionType { get; set; }

        /// <summary>
        /// 维度名称
        /// </summary>
        public string dimensionName { get; set; }

        /// <summary>
        /// 班级该维度的平均分
        /// </summary>
        public double classAvgScore { get; set; }

        /// <summary>
        /// 参与同学群
        /// </summary>
        public List<OptionStudent> optionStudents { get; set; }
    }
}
