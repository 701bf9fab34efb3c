using Teaching.Model;
using Teaching.Testing.Manager.ClassQuestion;

namespace Teaching.Testing.Manager.Factory
{
    /// <summary>
    /// 习题单工厂
    /// </summary>
    public interface ITestingFactory
    {
        /// <summary>
        /// 获取习题单处理
        /// </summary>
        /// <returns></returns>
        TestingProcess BuildTesting();

        /// <summary>
        /// 获取习题单获取报告
        /// </summary>
        /// <returns></returns>
        IReport BuildReport();
    }
}
