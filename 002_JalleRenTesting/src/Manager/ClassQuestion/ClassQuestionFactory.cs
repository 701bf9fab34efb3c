/*
 * Builds the report and testing process for a class question session; each call returns a new
 * ClassQuestionReport or ClassQuestionTestingProcess.
 */
using JalleRen.Testing.Manager.Factory;

namespace JalleRen.Testing.Manager.ClassQuestion
{
    /// <summary>
    /// 课堂提问工厂
    /// </summary>
    public class ClassQuestionFactory : ITestingFactory
    {
        public IReport BuildReport()
        {
            return new ClassQuestionReport();
        }

        public TestingProcess BuildTesting()
        {
            return new ClassQuestionTestingProcess();
        }
    }
}
