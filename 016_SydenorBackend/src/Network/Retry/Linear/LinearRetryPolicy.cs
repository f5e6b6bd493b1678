/*
 * Pools linear retry controllers: callers take one from GetRetryController, call NextAttempt, and
 * dispose it, which resets its counter and enqueues it here for the next caller.
 */
using System;
using System.Collections.Concurrent;

namespace Sydenor.Backend.Network.Retry.Linear
{
    public class LinearRetryPolicy : IRetryPolicy
    {
        readonly ConcurrentQueue<LinearRetryController> retryControllers = new ConcurrentQueue<LinearRetryController>();
        readonly uint retryCount;
        readonly TimeSpan retryInterval;

        public LinearRetryPolicy(uint retryCount, TimeSpan retryInterval)
        {
            // Since the count is unsigned, this check rejects only zero.
            if (retryCount <= 0) throw new ArgumentOutOfRangeException(nameof(retryCount), "Retry count must be greater than zero");

            if (retryInterval <= TimeSpan.Zero) throw new ArgumentOutOfRangeException(nameof(retryInterval), "Retry interval must be greater than zero");

            this.retryCount = retryCount;
            this.retryInterval = retryInterval;
        }

        public void ReturnBack(LinearRetryController linearRetryController)
        {
            retryControllers.Enqueue(linearRetryController);
        }

        public IRetryController GetRetryController()
        {
            // Reuses a pooled controller when one is queued; otherwise creates one bound to this
            // policy so its Dispose can return it here.
            if (retryControllers.TryDequeue(out LinearRetryController? retryController))
            {
                return retryController;
            }

            return new LinearRetryController(retryInterval, retryCount, this);
        }

        public void Dispose()
        {
            retryControllers.Clear();
        }
    }
}
