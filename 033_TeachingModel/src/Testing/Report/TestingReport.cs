using Newtonsoft.Json;
using System.Collections.Generic;

namespace Teaching.Model.Testing.Report
{
    /// <summary>
    /// 数据上传接口报文
    /// </summary>
    public class TestingReport4Remote
    {
        // 班级ID
        public int classId { get; set; }

        // 年级ID
        public int gradeId { get; set; }

        // 学科ID
        public int subjectId { get; set; }

        // 测试ID
        public int testingId { get; set; }

        // 班级测试的统计信息
        public BaseReport4Remote classReport { get; set; }

        // 试题的统计信息
        public List<BaseReport4Remote> questionReport { get; set; }

        // 知识点的统计信息
        public List<KnowledgePointStatistics4Remote> knowledgePointStatistics { get; set; }
    }

    /// <summary>
    /// One knowledge point result for one student; level is a double while the other counts are
    /// whole numbers.
    /// </summary>
    public class KnowledgePointStatistics4Remote
    {
        // 知识点 ID
        public int knowledgePointId { get; set; }

        // 知识点 name
        public string knowledgePointName { get; set; }

        // 知识点的掌握程度
        public double level { get; set; }

        // 知识点涉及的试题数量
        public int questionCount { get; set; }

        // 学生主键
        public string studentId { get; set; }
    }

    /// <summary>
    /// Shared shape for the class summary and each per-question summary; property names are
    /// lowercase so they serialize in that form without attributes.
    /// </summary>
    public class BaseReport4Remote
    {
        /// <summary>
        /// 已批次数
        /// </summary>
        public int markedCount { get; set; }

        /// <summary>
        /// 已提交人数
        /// </summary>
        public int submitCount { get; set; }

        /// <summary>
        /// 发布人数
        /// </summary>
        public int publishCount { get; set; }

        /// <summary>
        /// 当前试题使用分值和（n*score）
        /// </summary>
        public int correctItem { get; set; }
        /// <summary>
        /// 当前试题总分值和（n*score）
        /// </summary>
        public int totalItem { get; set; }
        /// <summary>
        /// 当前试题答对的人数
        /// </summary>
        public int correctCount { get; set; }
        /// <summary>
        /// 当前试题答错的人数
        /// </summary>
        public int incorrectCount { get; set; }

        /// <summary>
        /// 当前试题编号
        /// </summary>
        public int questionNo { get; set; }
        /// <summary>
        /// 当前试题ID
        /// </summary>
        public string questionId { get; set; }
    }
}
