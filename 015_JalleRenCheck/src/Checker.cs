/*
 * Runs each ICheckable in turn on a thread-pool task, raising events before and after each check,
 * then passes all results to a logger once and returns them. Without a logger argument, the
 * checker uses CheckLogger.
 */
using JalleRen.Check.Logger;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleRen.Check
{
    public class Checker
    {

        readonly List<ICheckable> CheckList;

        readonly ICheckLogger Logger;

        public event Action<ICheckable> CheckStarted;

        public event Action<CheckResult> CheckEnded;

        /// <summary>
        /// 检查类
        /// </summary>
        /// <param name="checkList">检查列表</param>
        public Checker(List<ICheckable> checkList)
        {
            CheckList = checkList;
            Logger = new CheckLogger();
        }

        /// <summary>
        /// 检查类
        /// </summary>
        /// <param name="checkList">检查列表</param>
        public Checker(List<ICheckable> checkList, ICheckLogger logger)
        {
            CheckList = checkList;
            Logger = logger;
        }

        public async Task<List<CheckResult>> CheckAsync()
        {
            var results = new List<CheckResult>();
            // A null or empty list returns an empty list at once, with no events raised and
            // nothing logged.
            if (CheckList == null || CheckList.Count == 0)
            {
                return results;
            }

            // All items run one after another inside a single Task.Run, so both events fire on a
            // pool thread rather than the caller's.
            await Task.Run(() =>
            {
                foreach (var item in CheckList)
                {
                    CheckStarted?.Invoke(item);
                    var result = new CheckResult();
                    result.CheckItem = item;
                    // If Check throws, the awaited task rethrows and no results are logged.
                    result.IsSuccess = item.Check();
                    CheckEnded?.Invoke(result);
                    results.Add(result);
                }
            });
            // Logging happens once, after every item has finished.
            Logger.Log(results);
            return results;
        }
    }
}
