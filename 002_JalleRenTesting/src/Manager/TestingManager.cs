/*
 * Holds one process-wide testing scenario and turns it into the matching factory; callers set the
 * scenario, then ask for a factory, and reset it to return to class questions. The scenario is
 * read when BuildTestingFactory runs, so a factory built earlier keeps its type after a later
 * change.
 */
using JalleRen.Model.Testing.Enum;
using JalleRen.Testing.Manager.Classroom;
using JalleRen.Testing.Manager.ClassQuestion;
using JalleRen.Testing.Manager.Factory;
using JalleRen.Testing.Manager.Latest;

namespace JalleRen.Testing.Manager
{
    /// <summary>
    /// 答题管理类
    /// </summary>
    public class TestingManager
    {
        /// <summary>
        /// 应用的测试场景类型：默认为课堂提问
        /// </summary>
        private static TestingSource testingSource = TestingSource.ClassQuestion;

        /// <summary>
        /// 用于变更答题考试类型 - 不要与提问做合并 - 不同事情
        /// </summary>
        public static void SetTestingCategory(TestingSource source)
        {
            testingSource = source;
        }

        public static void ResetTestingCategory()
        {
            testingSource = TestingSource.ClassQuestion;
        }

        /// <summary>
        /// 生产测试工厂 - 告诉你怎么创造新的测试对象（报告等）
        /// </summary>
        public static ITestingFactory BuildTestingFactory()
        {
            switch (testingSource)
            {
                case TestingSource.LatestReport:
                    return new LatestTestingFactory();
                case TestingSource.ClassQuestion:
                    return new ClassQuestionFactory();
                // Classroom and any enum value not listed above both fall through to the classroom
                // factory.
                case TestingSource.Classroom:
                default:
                    return new ClassroomTestingFactory();
            }
        }

        /// <summary>
        /// 创建提问报告相关的表
        /// </summary>
        public static void CreateTestingReportTables()
        {
            Repository.SQLite.SqliteTabelFactory.CreateTestingReportTables();
        }
    }
}
