/*
 * Extensions that await a task with a time limit by racing it against a delay and throwing
 * TimeoutException when the delay finishes first; the generic and non-generic versions take the
 * same steps and differ only in returning the result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Teaching.Core.Extensions
{
    /// <summary>
    /// 负责 Task 的 扩展方法
    /// <para>
    /// 来源 <see cref="https://stackoverflow.com/questions/4238345/asynchronously-wait-for-taskt-to-complete-with-timeout"/>
    /// 
    /// </para>
    /// </summary>
    public static class TaskExtension
    {
        /// <summary>
        /// 超时时会抛出<see cref="TimeoutException"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="task"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static async Task<T> Timeout<T>(this Task<T> task, TimeSpan timeout)
        {
            using (CancellationTokenSource timeoutCancellationTokenSource = new CancellationTokenSource())
            {
                // WhenAny completes with whichever task finishes first, and comparing it with task
                // tells which side won.
                if (await Task.WhenAny(task, Task.Delay(timeout, timeoutCancellationTokenSource.Token)).ConfigureAwait(false) == task)
                {
                    // Cancelling the token stops the delay that lost the race, and the using block
                    // then disposes its source.
                    timeoutCancellationTokenSource.Cancel();
                    // Awaiting the already finished task again hands back its result or rethrows
                    // its own exception.
                    return await task.ConfigureAwait(false);
                }
                // The original task is not cancelled here and keeps running after the timeout has
                // been reported.
                throw new TimeoutException("The operation has timed out .");
            }
        }

        /// <summary>
        /// 超时时会抛出<see cref="TimeoutException"/>
        /// </summary>
        /// <param name="task"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static async Task Timeout(this Task task , TimeSpan timeout)
        {
            using(CancellationTokenSource timeoutCancellationTokenSource = new CancellationTokenSource())
            {
                if (await Task.WhenAny(task, Task.Delay(timeout, timeoutCancellationTokenSource.Token)).ConfigureAwait(false) == task)
                {
                    timeoutCancellationTokenSource.Cancel();
                    await task.ConfigureAwait(false);
                    return;
                }
                throw new TimeoutException("The operation has timed out .");
            }
        }
    }
}
