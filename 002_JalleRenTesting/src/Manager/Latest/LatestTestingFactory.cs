/*
 * Factory for viewing the last report: it builds a cache-backed report reader but supports no live
 * testing process.
 */
using System;
using JalleRen.Testing.Manager.Factory;


namespace JalleRen.Testing.Manager.Latest
{
    /// <summary>
    /// 测试工厂 - 上次试卷 - 创建答题对象、报告对象
    /// </summary>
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
