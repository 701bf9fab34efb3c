/*
 * Runs work as a task or posts it to a WPF Dispatcher. In each case the work is wrapped so
 * exceptions go to an optional callback and are otherwise swallowed.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace JalleRenControlLibrary.Utils
{
    public class ThreadHelper
    {
        public static Task Run(Action doWork, Action<Exception> errorAction = null)
        {
            // StartNew without a scheduler uses TaskScheduler.Current. Called from a task on a
            // custom scheduler, this work queues there instead of the thread pool.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    // A null doWork is skipped, and the task simply completes.
                    doWork?.Invoke();
                }
                catch (Exception ex)
                {
                    if (errorAction != null)
                        errorAction(ex);
                }
            });
        }

        public static Task Run(Action<object> doWork, object arg = null, Action<Exception> errorAction = null)
        {
            return Task.Factory.StartNew(obj =>
            {
                try
                {
                    doWork?.Invoke(obj);
                }
                catch (Exception ex)
                {
                    if (errorAction != null)
                        errorAction(ex);
                }
            }, arg);
        }

        /// <summary>
        /// Returns at once without waiting. Both action and errorAction run later on the
        /// dispatcher's thread.
        /// </summary>
        public static void BeginInvoke(Dispatcher dispatcher, Action action, Action<Exception> errorAction = null)
        {
            dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    if (errorAction != null)
                        errorAction(ex);
                }
            }));
        }
    }
}
