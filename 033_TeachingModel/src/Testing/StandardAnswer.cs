/*
 * Answer option model with name, value, description and status, plus a comparer that decides
 * whether an answer matches a standard one by comparing option name and normalized value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    public class StandardAnswer
    {
        /// <summary>
        /// 选项Name
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 标准答案
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// 选项描述
        /// </summary>
        public string desc { get; set; }

        /// <summary>
        /// 额外信息 目前主要用于高中物理“修正值-修正思路”的选项
        /// </summary>
        public string extra { get; set; }

        public bool isFormula { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public AnswerStatus status { get; set; }
    }

    /// <summary>
    /// 标准答案比较类
    /// </summary>
    public class QuestionAnswerListEquality : IEqualityComparer<StandardAnswer>
    {
        /// <summary>
        /// 判断两个选项是否是正确答案
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool Equals(StandardAnswer x, StandardAnswer y)
        {
            // Both values are lowercased and have every space and newline removed, so "A B\n"
            // matches "ab".
            string xValue = x.value.ToLower().Replace(" ", "").Replace("\n", "");
            string yValue = y.value.ToLower().Replace(" ", "").Replace("\n", "");

            // Only the second argument may list alternatives separated by "/" or "##". For
            // example, a y value of "3/three" accepts an x value of "3" or "three", while
            // separators in x are not split.
            if (yValue.Contains("/") || yValue.Contains("##"))
            {
                var arr = yValue.Split(new string[] { "##", "/" }, StringSplitOptions.RemoveEmptyEntries);
                return x.name.ToLower().Equals(y.name.ToLower()) && arr.Contains(xValue);
            }

            return x.name.ToLower().Equals(y.name.ToLower()) && xValue.Equals(yValue);
        }

        public int GetHashCode(StandardAnswer obj)
        {
            // Hashes only the lowercased name, which Equals also requires to match, so matching
            // answers always share a hash.
            return obj.name.ToLower().GetHashCode();
        }
    }
}
