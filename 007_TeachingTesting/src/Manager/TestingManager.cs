/*
 * Picks which testing factory to build from one static mode value shared by all callers, which
 * defaults to class questions. It also starts creation of the SQLite report tables.
 */
using Teaching.Model.Testing.Enum;
using Teaching.Repository.SQLite;
using Teaching.Testing.Manager.ClassQuestion;
using Teaching.Testing.Manager.Classroom;
using Teaching.Testing.Manager.Factory;
using Teaching.Testing.Manager.Latest;

namespace Teaching.Testing.Manager
{
    public class TestingManager
    {
        /// <summary>
        /// Static, so one setting applies everywhere until it is set again or reset.
        /// BuildTestingFactory reads it at call time, so SetTestingCategory must run before the
        /// factory is built.
        /// </summary>
        private static TestingSource testingSource = TestingSource.ClassQuestion;// 互动教学：课堂提问、课堂测试（做题）、随堂练习
        public static void SetTestingCategory(TestingSource source)
        {
            testingSource = source;
        }
        public static void ResetTestingCategory()
        {
            testingSource = TestingSource.ClassQuestion;
        }
        /// <summary>
        /// JalleRen and any value without its own case both build the classroom testing factory.
        /// </summary>
        public static ITestingFactory BuildTestingFactory()
        {
            switch (testingSource)
            {
                case TestingSource.LatestTesting:
                    return new LatestTestingFactory();
                case TestingSource.ClassQuestion:
                    return new ClassQuestionFactory();
                case TestingSource.JalleRen:
                default: return new ClassroomTestingFactory();
            }
        }
        public static void CreateTestingReportTables()
        {
            // Delegates all table creation to SqliteTabelFactory.
            SqliteTabelFactory.CreateTestingReportTables();
        }
    }
}
