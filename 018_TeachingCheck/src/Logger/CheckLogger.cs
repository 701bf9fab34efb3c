using System.Collections.Generic;

namespace Teaching.Check.Logger
{
    public class CheckLogger : ICheckLogger
    {
        /// <summary>
        /// All results go to the log4net logger named "ixroria", so its configuration decides
        /// where they land.
        /// </summary>
        public static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("ixroria");

        public void Log(List<CheckResult> results)
        {
            Logger.Info("检查结果如下：");

            foreach (CheckResult result in results)
            {
                Logger.Info(result.ToString());
            }
        }
    }
}
