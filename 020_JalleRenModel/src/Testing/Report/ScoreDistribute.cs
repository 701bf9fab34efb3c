/*
 * Score band that reuses StandardAnswer's name, value and desc and adds lower and upper limits as
 * strings.
 */
using Newtonsoft.Json;

namespace JalleRen.Model.Testing.Report
{
    public class ScoreDistribute : StandardAnswer
    {
        [JsonProperty("lowerLimit")]
        public string LowerLimit { get; set; }

        [JsonProperty("upperLimit")]
        public string UpperLimit { get; set; }

        public ScoreDistribute(string name, int value)
        {
            this.name = name;
            // The inherited value is a string, so the count is stored as text: 5 becomes "5".
            this.value = value.ToString();
        }

        public ScoreDistribute(string name, int value, string desc, string upperLimit, string lowerLimit) : this(name, value)
        {
            this.desc = desc;
            UpperLimit = upperLimit;
            LowerLimit = lowerLimit;
        }
    }
}
