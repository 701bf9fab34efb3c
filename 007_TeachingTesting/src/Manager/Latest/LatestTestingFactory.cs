/*
 * Factory for latest-test mode: it supplies only a report reader, and asking it for a testing
 * process throws NotSupportedException.
 */
using Teaching.Testing.Manager.Factory;
using System;

namespace Teaching.Testing.Manager.Latest
{
    public class LatestTestingFactory : ITestingFactory
    {
        public IReport BuildReport()
        {
            return new LatestReport();
        }

        public TestingProcess BuildTesting()
        {
            throw new NotSupportedException();
        }
    }
}
