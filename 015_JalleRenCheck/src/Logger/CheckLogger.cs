/*
 * Writes a header line, then one Info entry per result, through a shared log4net logger using each
 * CheckResult's ToString.
 */
using log4net;
using System.Collections.Generic;

namespace JalleRen.Check.Logger
{
    public class CheckLogger : ICheckLogger
    {
        public static readonly ILog Logger = LogManager.GetLogger("ixroria");

        public void Log(List<CheckResult> results)
        {
            Logger.Info("检查结果如下：");
            foreach (var item in results)
            {
                Logger.Info(item.ToString());
            }
        }
    }
}
