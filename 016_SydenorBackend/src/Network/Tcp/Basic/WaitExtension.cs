using System;
using System.Threading;
using System.Threading.Tasks;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Network.Tcp.Basic
{
    /// <summary>
    /// Extension method for waiting for a task completion until a certain time comes 
    /// </summary>
    internal static class WaitExtension
    {
        /// <summary>
        /// Wait for a task completion until a certain time comes
        /// </summary>
        /// <param name="workingTask">Working task</param>
        /// <param name="timeout">Time before throw <see cref="TimeoutException"/> if ware not completed</param>
        /// <param name="timeoutMessage">Message for <see cref="TimeoutException"/></param>
        /// <param name="ct">Cancellation token</param>
        /// <typeparam name="T">Type of result</typeparam>
        /// <returns>Working task result</returns>
        /// <exception cref="TimeoutException">If working task not complete until timeout come</exception>
        internal static async Task<T> WaitAsync<T>(this Task<T> workingTask, TimeSpan timeout, string timeoutMessage, CancellationToken ct)
        {
            // The linked source lets the timer be cancelled once the work finishes, without
            // cancelling the caller's token.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            var timeoutTask = Task.Delay(timeout, cts.Token);
            // WhenAny also completes when the caller cancels, since the delay then ends as
            // cancelled; that case reaches the TimeoutException below.
            await Task.WhenAny(workingTask, timeoutTask).ConfigureAwait(false);
            if (workingTask.IsCompleted)
            {
                cts.Cancel();
                // The cancelled delay is observed in the background so its cancellation is not
                // left unobserved.
                timeoutTask.AsyncCall();
                // Awaiting the finished task returns its result or rethrows its exception.
                return await workingTask.ConfigureAwait(true);
            }
            
            // The abandoned task keeps running; it is observed in the background so a later
            // failure is not left unobserved.
            workingTask.AsyncCall();
            cts.Cancel();
            throw new TimeoutException(timeoutMessage);
        }
        
        /// <summary>
        /// Wait for a task completion until a certain time comes
        /// </summary>
        /// <param name="workingTask">Working task</param>
        /// <param name="timeout">Time before throw <see cref="TimeoutException"/> if task is not completed</param>
        /// <param name="timeoutMessage">Message for <see cref="TimeoutException"/></param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Working task result</returns>
        /// <exception cref="TimeoutException">If working task is not complete until timeout come</exception>
        internal static async Task WaitAsync(this Task workingTask, TimeSpan timeout, string timeoutMessage, CancellationToken ct)
        {
            // The wrapper passes the task's own exception on, so a failure is rethrown here;
            // a timeout throws TimeoutException.
            await WaitAsync(new Func<Task<bool>>(async () =>
            {
                try
                {
                    await workingTask;
                    return true;
                }
                catch (Exception)
                {
                    throw;
                }
            })(), timeout, timeoutMessage, ct);
        }
    }
}
