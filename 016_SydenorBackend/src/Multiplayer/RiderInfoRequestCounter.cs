/*
 * Throttles rider-info requests per peer id. The first request for a peer is always allowed, and
 * later ones only once five seconds have passed since the last allowed request.
 */
using System;
using System.Collections.Generic;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Multiplayer
{
    public class RiderInfoRequestCounter : IRiderInfoRequestCounter, IDisposable
    {
        private static readonly TimeSpan MinRequestInterval = TimeSpan.FromSeconds(5);
        private readonly IClock clock;
        private readonly Dictionary<int, TimeSpan> requests = new Dictionary<int,TimeSpan>();

        public RiderInfoRequestCounter(IClock clock)
        {
            this.clock = clock;
        }
        
        public bool CanRequestRiderInfo(int peerId)
        {
            var now = clock.Now;

            if (requests.TryAdd(peerId, now))
            {
                return true;
            }
            
            // Denied requests leave the stored time unchanged, so requests at 0 s, 3 s and 5 s
            // return true, false and true.
            if (now - requests[peerId] >= MinRequestInterval)
            {
                requests[peerId] = now;
                return true;
            }
            
            return false;
        }
        
        public void Dispose()
        {
            requests.Clear();
        }
    }
}
