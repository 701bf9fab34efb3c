using System.ComponentModel;

namespace JalleRen.Model.Testing.Enum
{
    /// <summary>
    /// Values are explicit, so keep them stable and add new ones with new numbers.
    /// </summary>
    public enum PaperType
    {
        /// <summary>
        /// 选择题
        /// </summary>
        NORMAL = 0,

        /// <summary>
        /// 对话跟读
        /// </summary>
        SPEAKING_DIALOG = 1,

        /// <summary>
        /// 单词跟读
        /// </summary>
        [Description("单词跟读")]
        SPEAKING_WORD = 2,

        /// <summary>
        /// 课堂对话跟读
        /// </summary>
        [Description("对话跟读")]
        CLASS_SPEAKING_DIALOG = 3,

        /// <summary>
        /// 课堂短文跟读
        /// </summary>
        [Description("短文跟读")]
        CLASS_SPEAKING_PASSAGES = 4,

        /// <summary>
        /// 作文题
        /// </summary>
        WRITING = 5,

        /// <summary>
        /// 自定义连线题
        /// </summary>
        [Description("连线题")]
        SELF_LINK_PAIR = 6,

        /// <summary>
        /// 投票题
        /// </summary>
        [Description("投票")]
        SELF_VOTES = 7,

        /// <summary>
        /// 自定义分类题
        /// </summary>
        [Description("分类题")]
        SELF_SUPER_CLASSIFY = 8,

        /// <summary>
        /// 答题卡
        /// </summary>
        [Description("答题卡")]
        ANSWER_SHEET = 9
    }
}
