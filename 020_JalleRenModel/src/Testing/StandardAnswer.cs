/*
 * One named answer item with value, description, extra text, a formula flag and a status; the
 * status is written as its enum name through StringEnumConverter.
 */
using JalleRen.Model.Testing.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 标准答案
    /// </summary>
    public class StandardAnswer
    {
        public string name { get; set; }

        public string value { get; set; }

        public string desc { get; set; }

        public string extra { get; set; }

        public bool isFormula { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public AnswerStatus status { get; set; }
    }
}
