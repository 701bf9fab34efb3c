/*
 * Extension methods queue work on a LimitedTaskScheduler instead of the default scheduler. Each
 * wraps the work in a try/catch that passes any exception to the optional errorAction. With no
 * errorAction the exception is dropped, so the returned task completes normally instead of
 * faulting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace JalleRenControlLibrary.Utils
{
    public static class RunHelper
    {
        public static Task Run(this LimitedTaskScheduler scheduler, Action<object> doWork, object arg = null,
            Action<Exception> errorAction = null)
        {
            // The argument travels as StartNew's state parameter rather than being captured, and
            // reaches doWork as obj.
            return Task.Factory.StartNew(obj =>
            {
                try
                {
                    doWork(obj);
                }
                catch (Exception ex)
                {
                    // Only this callback sees the exception; awaiting the task never rethrows it.
                    if (errorAction != null)
                    {
                        errorAction(ex);
                    }
                }
            }, arg,CancellationToken.None, TaskCreationOptions.None, scheduler);
        }

        public static Task Run(this LimitedTaskScheduler scheduler, Action doWork, Action<Exception> errorAction = null)
        {
            // No cancellation token or options are set, so once queued the work always runs on the
            // given scheduler.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    doWork();
                }
                catch (Exception ex)
                {
                    if (errorAction != null)
                    {
                        errorAction(ex);
                    }
                }
            },CancellationToken.None, TaskCreationOptions.None, scheduler);
        }
    }
}
