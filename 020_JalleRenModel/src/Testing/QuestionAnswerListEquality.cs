using System;
using System.Collections.Generic;
using System.Linq;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// StandardAnswer比较器
    /// 以name为比较依据
    /// </summary>
    public class QuestionAnswerListEquality : IEqualityComparer<StandardAnswer>
    {
        /// <summary>
        /// Ignores case, spaces and newlines. When y holds "/" or "##", y lists several accepted
        /// answers and x must equal one of them. For example, x "1/2" against y "0.5/1/2" splits to
        /// ["0.5","1","2"] and does not match. The check is not symmetric, and a null name or value
        /// throws.
        /// </summary>
        public bool Equals(StandardAnswer x, StandardAnswer y)
        {
            var xvalue = x.value.ToLower().Replace(" ", "").Replace("\n", "");
            var yvalue = y.value.ToLower().Replace(" ", "").Replace("\n", "");
            if (yvalue.Contains("/") || yvalue.Contains("##"))
            {
                //如果答案中存在多个答案用‘/’分割
                var answers = yvalue.Split(new string[] { "##", "/" }, StringSplitOptions.RemoveEmptyEntries);
                return x.name.ToLower().Equals(y.name.ToLower()) && answers.Contains(xvalue);
            }
            else
            {
                return x.name.ToLower().Equals(y.name.ToLower()) && xvalue.Equals(yvalue);
            }
        }

        /// <summary>
        /// Hashes the lower-cased name, matching how Equals ignores case, so "A" and "a" fall
        /// into the same hash bucket.
        /// </summary>
        public int GetHashCode(StandardAnswer obj)
        {
            return obj.name.ToLower().GetHashCode();
        }
    }
}
