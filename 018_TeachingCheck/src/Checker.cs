/*
 * Runs check items in list order on a thread-pool thread and raises CheckStarted before each
 * item's Check and CheckEnded after it. It then hands all results to the logger and returns them.
 * The list and logger are fixed at construction, and a CheckLogger is used when no logger is
 * given.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Teaching.Check.Logger;

namespace Teaching.Check
{
    public class Checker
    {
        private readonly List<ICheckable> CheckList;
        private readonly ICheckLogger Logger;
        public event Action<ICheckable> CheckStarted;
        public event Action<CheckResult> CheckEnded;
        public Checker(List<ICheckable> checkList)
        {
            this.CheckList = checkList;
            this.Logger = new CheckLogger();
        }

        public Checker(List<ICheckable> checkList, ICheckLogger logger)
        {
            this.CheckList = checkList;
            this.Logger = logger;
        }

        public async Task<List<CheckResult>> CheckAsync()
        {
            List<CheckResult> checkResults = new List<CheckResult>();
            // A null or empty list returns an empty list without starting a task or logging.
            if (this.CheckList == null || this.CheckList.Count == 0)
            {
                return checkResults;
            }

            // Event handlers run on the thread-pool thread; an exception from Check or a handler
            // ends the loop and skips logging.
            await Task.Run(() =>
            {
                foreach (ICheckable checkable in this.CheckList)
                {
                    CheckStarted?.Invoke(checkable);

                    CheckResult checkResult = new CheckResult();
                    checkResult.CheckItem = checkable;
                    checkResult.IsSuccess = checkable.Check();

                    CheckEnded?.Invoke(checkResult);

                    checkResults.Add(checkResult);
                }
            });

            this.Logger.Log(checkResults);
            return checkResults;
        }
    }
}
