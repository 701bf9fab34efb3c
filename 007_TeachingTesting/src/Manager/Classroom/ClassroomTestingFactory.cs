/*
 * Provides the classroom implementations of ITestingFactory: a ClassroomReport for reports and a
 * ClassroomTestingProcess for running a testing.
 */
using Teaching.Testing.Manager.Factory;

namespace Teaching.Testing.Manager.Classroom
{
    public class ClassroomTestingFactory : ITestingFactory
    {
        public IReport BuildReport()
        {
            return new ClassroomReport();
        }

        public TestingProcess BuildTesting()
        {
            return new ClassroomTestingProcess();
        }
    }
}
