/*
 * Joins a parent cancellation source with an inner one it owns into one linked token that cancels
 * when either does. With an inner 5-second timeout, the token cancels after 5 seconds or when the
 * parent is cancelled, whichever comes first.
 */
using System;
using System.Threading;

namespace Sydenor.Backend.Common.Cancellation
{
    public class AggregatedCancellationTokenSource : IDisposable
    {
        private readonly CancellationTokenSource linkedSource;
        private readonly CancellationTokenSource innerSource;
        
        public AggregatedCancellationTokenSource(CancellationTokenSource parentSource, CancellationTokenSource innerSource)
        {
            linkedSource = CancellationTokenSource.CreateLinkedTokenSource(parentSource.Token, innerSource.Token);
            this.innerSource = innerSource;
        }
        
        public CancellationToken Token => linkedSource.Token;
        
        public void Cancel()
        {
            // Only the inner source is cancelled, so the parent and its other children stay live.
            innerSource.Cancel();
        }

        public bool IsCanceled => linkedSource.IsCancellationRequested;

        public void Dispose()
        {
            linkedSource.Dispose();
            innerSource.Dispose();
        }
    }
}
