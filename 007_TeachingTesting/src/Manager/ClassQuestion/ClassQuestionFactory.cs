/*
 * Builds a new class-question report and testing process on each call, behind the ITestingFactory
 * interface.
 */
using Teaching.Testing.Manager.Factory;

namespace Teaching.Testing.Manager.ClassQuestion
{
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
