using System.ComponentModel;

namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 试卷类型
    /// </summary>
    public enum PaperType
    {
        /// <summary>
        /// 常规
        /// </summary>
        NORMAL,

        /// <summary>
        /// 对话跟读(已废，对应教师端的对话跟读测评)
        /// </summary>
        SPEAKING_DIALOG, 

        /// <summary>
        /// 单词跟读
        /// </summary>
        [Description("单词跟读")]
        SPEAKING_WORD,

        /// <summary>
        /// 课内对话跟读
        /// </summary>
        [Description("对话跟读")]
        CLASS_SPEAKING_DIALOG,

        /// <summary>
        /// 课内短文跟读
        /// </summary>
        [Description("短文跟读")]
        CLASS_SPEAKING_PASSAGES,


        /// <summary>
        /// 作文
        /// </summary>
        WRITING,

        /// <summary>
        /// 连线题
        /// </summary>
        [Description("连线题")]
        SELF_LINK_PAIR,

        /// <summary>
        /// 投票题
        /// </summary>
        [Description("投票")]
        SELF_VOTES,

        /// <summary>
        /// 分类题
        /// </summary>
        [Description("分类题")]
        SELF_SUPER_CLASSIFY,

        /// <summary>
        /// 答题卡
        /// </summary>
        [Description("答题卡")]
        ANSWER_SHEET,
    }
}
