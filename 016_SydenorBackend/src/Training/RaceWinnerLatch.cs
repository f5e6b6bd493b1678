/*
 * Holds the earliest finish time seen among ranked finishers across Update calls, reading only the
 * leading finishers of the sorted list. A later pass replaces it only with an earlier time, but
 * the held winner's own finish time is refreshed whenever that rider appears. Reset clears it.
 */
using System.Collections.Generic;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Training {
    public class RaceWinnerLatch {
        private string winnerFirebaseUid;

        public double? WinnerFinishTime { get; private set; }
        
        public void Update(IReadOnlyList<IRouteRider> sortedRiders) {
            IRouteRider observedWinner = null;
            // Sorted list is finishers first; once we pass the finish boundary we can stop.
            foreach (var rider in sortedRiders) {
                if (!rider.IsAtFinish) {
                    break;
                }
                // A rider with no NetRank or an unset finish time cannot be the winner.
                if (rider.NetRank < 0 || rider.FinishTime >= double.MaxValue) {
                    continue;
                }
                if (WinnerFinishTime.HasValue && !string.IsNullOrEmpty(winnerFirebaseUid) && rider.FirebaseUid == winnerFirebaseUid) {
                    WinnerFinishTime = rider.FinishTime;
                }
                if (observedWinner == null || rider.FinishTime < observedWinner.FinishTime) {
                    observedWinner = rider;
                }
            }

            if (observedWinner == null) {
                return;
            }

            if (!WinnerFinishTime.HasValue || observedWinner.FinishTime < WinnerFinishTime.Value) {
                winnerFirebaseUid = observedWinner.FirebaseUid;
                WinnerFinishTime = observedWinner.FinishTime;
            }
        }

        public void Reset() {
            winnerFirebaseUid = null;
            WinnerFinishTime = null;
        }
    }
}
