/*
 * Checker calls this once with every result after all items have run.
 */
using System.Collections.Generic;

namespace Teaching.Check.Logger
{
    public interface ICheckLogger
    {
        void Log(List<CheckResult> results);
    }
}
