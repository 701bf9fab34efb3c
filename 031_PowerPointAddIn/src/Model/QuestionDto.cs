/*
 * Holds the question-bank data. QuestionDto keeps every server field it does not declare, and
 * QuestionQueryParameter carries the search filters and paging. The small Dto types list question
 * types, orders, difficulties and filter options, plus a question's image and answer HTML.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 试题：列表交给题库页面显示，服务端给出的各项原样保留
    /// </summary>
    public class QuestionDto
    {
        /// <summary>
        /// 是否已在当前章节中
        /// </summary>
        public bool existInChapter { get; set; }

        /// <summary>
        /// With JsonExtensionData, Newtonsoft.Json puts each JSON property that matches no member
        /// into this dictionary when reading. It writes them back out as top-level properties when
        /// serializing, so unknown fields survive a round trip.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> Data { get; set; }
    }

    /// <summary>
    /// 试题查询条件
    /// </summary>
    public class QuestionQueryParameter
    {
        public int courseId { get; set; }

        public int editionId { get; set; }

        public int materialId { get; set; }

        public int pageIndex { get; set; }

        public int pageSize { get; set; }

        public int chapterId { get; set; }

        public string orderBy { get; set; }

        public string questionType { get; set; }

        public string difficultyEnum { get; set; }

        /// <summary>
        /// Nullable, unlike the other ints, so the year can be left unset instead of defaulting to
        /// 0.
        /// </summary>
        public int? year { get; set; }
    }

    /// <summary>
    /// 题型
    /// </summary>
    public class QuestionTypeDto
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }
    }

    /// <summary>
    /// 试题排序方式
    /// </summary>
    public class QuestionOrderDto
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Order { get; set; }
    }

    /// <summary>
    /// 难度
    /// </summary>
    public class DiffDto
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public double Value { get; set; }
    }

    /// <summary>
    /// 筛选项
    /// </summary>
    public class SimpleDto
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// 试题的题干、答案、解析图片
    /// </summary>
    public class QuestionImageDto
    {
        /// <summary>
        /// 是否有图片
        /// </summary>
        public bool ShowImg { get; set; }

        public string StemHtml { get; set; }

        public string AnswerHtml { get; set; }

        public string ExplanationHtml { get; set; }
    }

    /// <summary>
    /// 试题答案，交给题库页面显示
    /// </summary>
    public class QuestionAnswerDto
    {
        public string answerHtml { get; set; }

        public string explanationHtml { get; set; }
    }
}
