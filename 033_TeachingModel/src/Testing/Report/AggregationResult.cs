/*
 * Compares one student's correct rate and time spent with the class averages. Rates are held as
 * strings and times as whole seconds.
 */
namespace Teaching.Model.Testing.Report
{
    public class AggregationResult
    {
        /// <summary>
        /// 我的正确率
        /// </summary>
        public string MyCorrectRate { get; set; }

        /// <summary>
        /// 班级正确率
        /// </summary>
        public string ClassAvgCorrectRate { get; set; }

        /// <summary>
        /// 我的用时
        /// </summary>
        public int MySpendSeconds { get; set; }

        /// <summary>
        /// 班级用时
        /// </summary>
        public int ClassAvgSpendSeconds { get; set; }

        public AggregationResult()
        { }

        /// <summary>
        /// The argument order differs from the property order: the student's rate and seconds come
        /// first, then the class rate and seconds.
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
