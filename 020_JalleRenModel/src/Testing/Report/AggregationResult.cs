/*
 * Compares one student's correct rate and time spent with the class averages. Rates are strings
 * and times are whole seconds.
 */
namespace JalleRen.Model.Testing.Report
{
    public class AggregationResult
    {
        public string MyCorrectRate { get; set; }
        public string ClassAvgCorrectRate { get; set; }
        public int MySpendSeconds { get; set; }
        public int ClassAvgSpendSeconds { get; set; }

        public AggregationResult()
        {
        }

        /// <summary>
        /// The parameter order differs from the property order: both personal values come first,
        /// then both class averages.
        /// </summary>
        public AggregationResult(string myCorrectRate, int mySpendSeconds, string classAvgCorrectRate, int classAvgSpendSeconds)
        {
            MyCorrectRate = myCorrectRate;
            MySpendSeconds = mySpendSeconds;
            ClassAvgCorrectRate = classAvgCorrectRate;
            ClassAvgSpendSeconds = classAvgSpendSeconds;
        }
    }
}
