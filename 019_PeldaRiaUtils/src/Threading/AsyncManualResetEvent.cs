using System.Threading;
using System.Threading.Tasks;

namespace PeldaRia.Utils.Threading
{
    /// <summary>
    /// A manual-reset event that is awaited instead of blocking: WaitAsync completes once the event
    /// is set and stays completed until it is reset.
    /// </summary>
    public class AsyncManualResetEvent
    {
        private volatile TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public AsyncManualResetEvent(bool initialState)
        {
            if (initialState)
            {
                completion.TrySetResult(true);
            }
        }

        public Task WaitAsync()
        {
            return completion.Task;
        }

        public void Set()
        {
            completion.TrySetResult(true);
        }

        /// <summary>
        /// Resets the event only when it is set, in one atomic step; true for the one caller that
        /// did it.
        /// </summary>
        public bool CheckAndReset()
        {
            var current = completion;
            if (!current.Task.IsCompleted)
            {
                return false;
            }

            var fresh = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            return Interlocked.CompareExchange(ref completion, fresh, current) == current;
        }
    }
}
