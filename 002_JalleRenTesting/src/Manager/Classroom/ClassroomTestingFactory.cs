/*
 * Classroom testing factory that pairs ClassroomReport with ClassroomTestingProcess and returns a
 * new instance on each call.
 */
using JalleRen.Testing.Manager.Factory;

namespace JalleRen.Testing.Manager.Classroom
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
