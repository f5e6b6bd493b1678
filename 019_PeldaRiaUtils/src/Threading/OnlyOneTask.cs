/*
 * Lets concurrent callers share a single in-flight run of an async function. GetOrInvokeAsync
 * starts the function under a lock only when no task is stored. A continuation clears the stored
 * task once it ends in any state, so the next call starts a fresh run. Get and AwaitIfRunningAsync
 * observe the current run without starting one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PeldaRia.Utils.Threading
{
    public class OnlyOneTask<T>
    {
        private readonly Func<CancellationToken, Task<T>> taskFunc;
        private readonly object taskLock = new object();

        private Task<T> task;

        public OnlyOneTask(Func<Task<T>> taskFunc)
        {
            if (taskFunc == null)
            {
                throw new ArgumentNullException("taskFunc");
            }
            // This wrapper ignores the token it receives.
            this.taskFunc = token => taskFunc();
        }
        
        public OnlyOneTask(Func<CancellationToken, Task<T>> taskFunc)
        {
            this.taskFunc = taskFunc ?? throw new ArgumentNullException("taskFunc");
        }

        public Task<T> GetOrInvokeAsync()
        {
            return GetOrInvokeAsync(CancellationToken.None);
        }

        public async Task AwaitIfRunningAsync()
        {
            var t = Get();
            if (t != null)
            {
                await t;
            }
        }
        
        /// <summary>
        /// Polls predicate, restarting the shared run whenever it has finished, and throws
        /// TimeoutException once the summed delays reach timeout: 100 ms steps with a 1 s timeout
        /// allow 10 delays. With a zero interval the budget never shrinks.
        /// </summary>
        public async Task WaitFor(
            Func<bool> predicate, 
            TimeSpan interactionWaitingInterval, 
            TimeSpan timeout,
            Func<CancellationToken> cancellationTokenFactory = null)
        {
            // cancellationTokenFactory is called again for every run this method starts.
            var innerTask = GetOrInvokeAsync(cancellationTokenFactory?.Invoke() ?? CancellationToken.None);
            var maxWait = timeout;
            while (!predicate())
            {
                if (innerTask.IsCompleted)
                {
                    innerTask = GetOrInvokeAsync(cancellationTokenFactory?.Invoke() ?? CancellationToken.None);
                }
                
                await Task.Delay(interactionWaitingInterval).ConfigureAwait(false);
                maxWait -= interactionWaitingInterval;
                if (maxWait <= TimeSpan.Zero)
                {
                    throw new TimeoutException();
                }
            }
        }

        public Task<T> GetOrInvokeAsync(CancellationToken ct)
        {
            lock (taskLock)
            {
                // A running task is returned as it is, so ct only affects the call that starts a
                // run.
                if (task != null)
                {
                    return task;
                }
                task = taskFunc(ct);
                // Runs on success, fault or cancellation alike.
                task.ContinueWith(TaskFinished, CancellationToken.None);
                return task;
            }
        }

        public Task<T> Get()
        {
            lock (taskLock)
            {
                return task;
            }
        }

        private void TaskFinished(Task<T> t)
        {
            lock (taskLock)
            {
                task = null;
            }
        }
    }
}
