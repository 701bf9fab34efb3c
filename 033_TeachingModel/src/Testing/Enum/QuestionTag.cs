/*
 * Numbered question tags with display descriptions. Descriptions are not unique: CHOICE and
 * MULTI_CHOICE share one, as do WRITING and SPEAKING_DIALOG, so a description cannot identify a
 * tag. UNDEFINE is -1 and converts to SUBJECTIVE.
 */
using System.ComponentModel;

namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 移动端QuestionType
    /// </summary>
    public enum QuestionTag
    {
        [Description("选择题")] CHOICE = 1,
        [Description("选择题")] MULTI_CHOICE = 2,
        [Description("判断题")] JUDGE = 3,
        [Description("填空题")] BLANK_FILL = 4,
        [Description("作文题")] WRITING = 5,
        [Description("作文题")] SPEAKING_DIALOG = 6,
        [Description("单词跟读")] SPEAKING_WORD = 7,
        [Description("课内对话跟读")] CLASS_SPEAKING_DIALOG = 8,
        [Description("课内短文跟读")] CLASS_SPEAKING_PASSAGES = 9,
        [Description("投票")] SELF_VOTES = 10,
        [Description("复合题")] NORMAL_COMPOSITE = 11,
        [Description("主观题")] UNDEFINE = -1,
    }
}
