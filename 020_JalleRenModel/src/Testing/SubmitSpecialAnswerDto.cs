using JalleRen.Model.Testing.Enum;
using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 提交主观题或复合题答案
    /// </summary>
    public class SubmitSpecialAnswerDto : SubmitAnswerDto
    {
        /// <summary>
        /// 得分
        /// </summary>
        public double Score { get; set; }

        /// <summary>
        /// 满分
        /// </summary>
        public int FullScore { get; set; }

        /// <summary>
        /// 维度得分情况
        /// 维度列表请参考//<see cref="TestingDimensionType"/>
        /// </summary>
        public Dictionary<TestingDimensionType, int?> DimensionData { get; set; }

        /// <summary>
        /// 图片URL路径
        /// </summary>
        public string StorageId { get; set; }

        /// <summary>
        /// 试卷类型
        /// </summary>
        public PaperType PaperType { get; set; }

        /// <summary>
        /// 字数统计
        /// </summary>
        public int WordNum { get; set; }
    }
}
