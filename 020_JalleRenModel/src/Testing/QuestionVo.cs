using JalleRen.Model.Testing.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// Question with its statistics, as returned in reports. The lowercase names match the JSON,
    /// and the nullable ints may be absent from it.
    /// </summary>
    public class QuestionVo
    {
        /// <summary>
        /// 全局UUID-32位UUID，外键
        /// @since 3.0.0
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 课程id
        /// </summary>
        public int? courseId { get; set; }

        /// <summary>
        /// 题库来源供应商标签
        /// </summary>
        public string provider { get; set; }

        /// <summary>
        /// 题目展示类型
        /// </summary>
        public string typeName { get; set; }

        /// <summary>
        /// Number of sub-questions; null when the JSON leaves it out. The sub-questions themselves
        /// are in children.
        /// </summary>
        public int? childNum { get; set; }

        /// <summary>
        /// 解释
        /// </summary>
        public string answerHtml { get; set; }

        /// <summary>
        /// 详解
        /// </summary>
        public string explanationHtml { get; set; }

        /// <summary>
        /// 题干html
        /// </summary>
        public string stemNoOpHtml { get; set; }

        /// <summary>
        /// 该题是否是客观题
        /// </summary>
        public bool objective { get; set; }

        /// <summary>
        ///：是否为预留字段
        /// </summary>
        public bool composite { get; set; }

        /// <summary>
        /// 特殊符号
        /// </summary>
        public string symbol { get; set; }

        /// <summary>
        /// 题目修改时间
        /// </summary>
        public string gmtModified { get; set; }

        /// <summary>
        /// 题目分组，题型划分
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public QuestionTag questionTag { get; set; }

        /// <summary>
        /// 大题号
        /// </summary>
        public int questionNo { get; set; }

        /// <summary>
        /// 小题号
        /// </summary>
        public int childrenQuestionNo { get; set; }

        /// <summary>
        /// 知识点
        /// </summary>
        public List<KnowledgePoint> knowledgePoints { get; set; }

        /// <summary>
        /// 选项
        /// </summary>
        public List<StandardAnswer> options { get; set; }

        /// <summary>
        /// 标准答案
        /// </summary>
        public List<StandardAnswer> answers { get; set; }

        /// <summary>
        /// 本课题提交人数
        /// </summary>
        public int submitStudentCount { get; set; }

        /// <summary>
        /// 总人数 = 离线 + 提交
        /// </summary>
        public int totalStudentCount { get; set; }

        /// <summary>
        /// 测评提交人次
        /// </summary>
        public int submitTestCount { get; set; }

        /// <summary>
        /// 平均正确率
        /// </summary>
        public double avgCorrectRate { get; set; }

        /// <summary>
        /// 平均得分
        /// </summary>
        public double avgScore { get; set; }

        /// <summary>
        /// 满分
        /// </summary>
        public int? fullScore { get; set; }

        /// <summary>
        /// 选项报告
        /// </summary>
        public List<OptionReport> optionReports { get; set; }

        /// <summary>
        /// 维度报告
        /// </summary>
        public List<DimensionReport> dimensionReports { get; set; }

        /// <summary>
        /// 小题
        /// </summary>
        public List<QuestionVo> children { get; set; }

        /// <summary>
        /// 题目相关多媒体信息
        /// </summary>
        public List<QuestionMedias> questionMedias { get; set; }

        /// <summary>
        /// 练习模式 normal
        /// </summary>
        public string testingMode { get; set; }

        /// <summary>
        /// 根据课题课件来填充
        /// </summary>
        public string paperId { get; set; }

        /// <summary>
        /// 试卷来源
        /// </summary>
        public string paperSource { get; set; }

        /// <summary>
        /// 是否已领取奖励
        /// </summary>
        public bool isRewarded { get; set; }

        /// <summary>
        ///获取指定试卷统计中指定题目的数据
        /// </summary>
        /// <param name="reviewType">
        /// 1. QUESTION_REVIEW	测评批阅<br/>
        /// 2. QUESTION_DIMENSION	维度批阅<br/>
        /// 3. QUESTION_STATISTICS	题目统计<br/>
        /// </param>
        [JsonConverter(typeof(StringEnumConverter))]
        public ReviewType reviewType { get; set; }
    }
}
