/*
 * Coalesces refresh requests: the callback never runs concurrently, and requests made during a run
 * cause one more run afterwards.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PeldaRia.Utils.Threading
{
    public class RefreshCallbackAsync
    {
        private readonly Func<Task> callback;
        private AtomicBool called;
        private SemaphoreSlim semaphore = new SemaphoreSlim(1);

        public RefreshCallbackAsync(Func<Task> callback)
        {
            this.callback = callback;
        }

        public async Task Invoke()
        {
            // Marking a pending request before trying the semaphore lets a running loop see it
            // even though this call then returns early.
            this.called.Value = false;
            
            // A zero timeout means a busy instance returns at once instead of queuing.
            if (!await this.semaphore.WaitAsync(0))
            {
                return;
            }

            try
            {
                // Repeats while GetAndSet(true) returns false, so several requests arriving during
                // one callback collapse into a single rerun.
                while (!this.called.GetAndSet(true))
                {
                    await this.callback();
                }
            }
            finally
            {
                this.semaphore.Release();
            }
        }

        public static implicit operator Func<Task>(RefreshCallbackAsync c)
        {
            return c.Invoke;
        }
    }
}
