/*
 * Models a tree of evaluation types, where each entry carries a value, a range and child entries.
 */
using System.Collections.Generic;

namespace JalleRen.ApiHub.Model.ClassEvaluation
{
    public class ClassEvaluationType
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Icon { get; set; }

        public string RangeName { get; set; }

        public int RangeMax { get; set; }

        public int RangeMin { get; set; }

        public int Value { get; set; }

        /// <summary>
        /// Only positive values get a plus sign: 3 gives "+3", 0 gives "0" and -2 gives "-2".
        /// </summary>
        public string ValueWithSymbol => Value > 0 ? $"+{Value}" : Value.ToString();

        public IEnumerable<ClassEvaluationType> Child { get; set; }
    }
}
