using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 试题实体
    /// 根据远程接口更改
    /// </summary>
    public class QuestionVo
    {
        /// <summary>
        /// 试题Id
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 课程
        /// </summary>
        public int? courseId { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string provider { get; set; }

        /// <summary>
        /// 题型类型
        /// 注：题型类型返回的是“单选题”等题型名称，并不是标记说明书中的枚举（枚举中存储的是数字）
        /// </summary>
        public string typeName { get; set; }

        /// <summary>
        /// 子题个数
        /// </summary>
        public int? childNum { get; set; }

        /// <summary>
        /// 答案解析
        /// </summary>
        public string answerHtml { get; set; }

        /// <summary>
        /// 题目解析
        /// </summary>
        public string explanationHtml { get; set; }

        /// <summary>
        /// 题干（不带空）
        /// </summary>
        public string stemNoOpHtml { get; set; }

        /// <summary>
        /// 是否是客观题
        /// </summary>
        public bool objective { get; set; }

        /// <summary>
        /// 是否复合题
        /// </summary>
        public bool composite { get; set; }

        /// <summary>
        /// 符号(例如：客观复核的类型会与符号结合使用)
        /// </summary>
        public string symbol { get; set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        public string gmtModified { get; set; }

        /// <summary>
        /// 题目类型
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public QuestionTag questionTag { get; set; }

        /// <summary>
        /// 题号
        /// </summary>
        public int questionNo { get; set; }

        /// <summary>
        /// 子题材号
        /// </summary>
        public int childrenQuestionNo { get; set; }

        /// <summary>
        /// 考点
        /// </summary>
        public List<KnowledgePoint> knowledgePoints { get; set; }

        /// <summary>
        /// 选项列表
        /// </summary>
        public List<StandardAnswer> options { get; set; }

        /// <summary>
        /// 答案列表
        /// </summary>
        public List<StandardAnswer> answers { get; set; }


        /// <summary>
        /// 提交人数
        /// </summary>
        public int submitStudentCount { get; set; }

        /// <summary>
        /// 全部人数
        /// </summary>
        public int totalStudentCount { get; set; }

        /// <summary>
        /// 提交份数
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
        /// 选项人数统计报告
        /// </summary>
        public List<OptionReport> optionReports { get; set; }

        /// <summary>
        /// 维度数量统计列表
        /// </summary>
        public List<DimensionReport> dimensionReports { get; set; }

        /// <summary>
        /// 子题列表
        /// </summary>
        public List<QuestionVo> children { get; set; }

        /// <summary>
        /// 媒体列表
        /// </summary>
        public List<QuestionMedias> questionMedias { get; set; }

        /// <summary>
        /// 试题报告模式
        /// </summary>
        public string testingMode { get; set; }

        /// <summary>
        /// 试卷Id
        /// </summary>
        public string paperId { get; set; }

        /// <summary>
        /// 试卷来源
        /// 1 ：remote table
        /// 2 ：local table
        /// </summary>
        public string paperSource { get; set; }

        /// <summary>
        /// 是否入库（审题）
        /// </summary>
        public bool isRewarded { get; set; }

        /// <summary>
        /// 批改方式
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ReviewType reviewType { get; set; }
    }
}
