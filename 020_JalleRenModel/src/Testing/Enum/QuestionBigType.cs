using System.ComponentModel;

namespace JalleRen.Model.Testing.Enum
{
    /// <summary>
    /// 题型大类型枚举
    /// </summary>
    public enum QuestionBigType
    {
        /// <summary>
        /// 选择题
        /// </summary>
        [Description("选择题")]
        Choice,

        /// <summary>
        /// 判断题
        /// </summary>
        [Description("判断题")]
        Judgement,

        /// <summary>
        /// 主观题
        /// </summary>
        [Description("主观题")]
        Subjective,
    }
}
