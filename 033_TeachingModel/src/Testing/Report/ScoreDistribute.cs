/*
 * One bucket of a score distribution, reusing the name, value and desc fields of StandardAnswer
 * and adding lower and upper limits as strings.
 */
using Newtonsoft.Json;

namespace Teaching.Model.Testing.Report
{
    /// <summary>
    /// 分数分布区分
    /// </summary>
    public class ScoreDistribute : StandardAnswer
    {
        [JsonProperty("lowerLimit")]
        public string LowerLimit { get; set; }

        [JsonProperty("upperLimit")]
        public string UpperLimit { get; set; }

        public ScoreDistribute(string name, int value)
        {
            this.name = name;
            // The integer count is stored as text, so 12 becomes "12", because the inherited value
            // field is a string.
            this.value = value.ToString();
        }

        public ScoreDistribute(string name, int value, string desc,
            string upperLimit, string lowerLimit) : this(name, value)
        {
            this.desc = desc;
            this.UpperLimit = upperLimit;
            this.LowerLimit = lowerLimit;
        }
    }
}
