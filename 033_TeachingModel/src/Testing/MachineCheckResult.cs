using Newtonsoft.Json;
using System.Collections.Generic;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 机判结果
    /// 说明：
    /// 学生作答时，利用《全局标记说明书第二部分_模型接口》中的自动判卷计算方法进行判断，答案作为参数传递进去，得到结果
    /// 可能的结果为：选对、选错、漏选(包括全对)
    /// 机判完成后，将结果生成MachineCheckResult对象。然后利用Json解析成字符串，存入数据库question表的machineKeyDesc字段
    /// </summary>
    public class MachineCheckResult
    {
        /// <summary>
        /// 题目Id
        /// </summary>
        [JsonProperty("questionId")]
        public string QuestionId { get; set; }

        /// <summary>
        /// 子题号
        /// </summary>
        [JsonProperty("childrenQuestionNo")]
        public int ChildrenQuestionNo { get; set; }

        /// <summary>
        /// 结果对象
        /// </summary>
        [JsonProperty("results")]
        public List<Result> Results { get; set; }
    }

    /// <summary>
    /// One graded item within a machine check result: code, score and status.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// 项目编号
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// 得分
        /// </summary>
        [JsonProperty("score")]
        public double Score { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [JsonProperty("status")]
        public Enum.AnswerStatus Status { get; set; }
    }
}
