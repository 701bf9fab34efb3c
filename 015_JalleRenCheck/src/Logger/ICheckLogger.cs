/*
 * The contract Checker uses to receive the whole result list once per run.
 */
using System.Collections.Generic;

namespace JalleRen.Check.Logger
{
    public interface ICheckLogger
    {
        void Log(List<CheckResult> results);
    }
}
