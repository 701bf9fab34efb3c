/*
 * Puts a time limit on an awaited task by racing it against a delay. When the task wins, its
 * result or exception passes through; when the delay wins, a TimeoutException is thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace JalleRen.IPC.Extensions
{
    public static class TaskExtension
    {
        public static async Task<T> Timeout<T>(this Task<T> task, TimeSpan timeout)
        {
            using (var cancellationTokenSource = new CancellationTokenSource())
            {
                var delay = Task.Delay(timeout, cancellationTokenSource.Token);
                // Example with a 3 second limit: a task done after 1 second cancels the delay and
                // returns its result. A task needing 5 seconds makes this throw after 3 seconds,
                // and that task is left running with its later outcome unobserved here.
                var firstToFinish = await Task.WhenAny(task, delay).ConfigureAwait(false);
                if (firstToFinish == task)
                {
                    cancellationTokenSource.Cancel();
                    return await task.ConfigureAwait(false);
                }
                throw new TimeoutException("The operation has timed out .");
            }
        }

        /// <summary>
        /// Same race for tasks that return no result.
        /// </summary>
        public static async Task Timeout(this Task task, TimeSpan timeout)
        {
            using (var cancellationTokenSource = new CancellationTokenSource())
            {
                var delay = Task.Delay(timeout, cancellationTokenSource.Token);
                var firstToFinish = await Task.WhenAny(task, delay).ConfigureAwait(false);
                if (firstToFinish == task)
                {
                    cancellationTokenSource.Cancel();
                    await task.ConfigureAwait(false);
                    return;
                }
                throw new TimeoutException("The operation has timed out .");
            }
        }
    }
}
