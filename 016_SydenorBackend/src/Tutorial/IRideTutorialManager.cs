/*
 * Declares the ride tutorial contract. ChooseTutorialRideAsync yields a user ride id with a rider
 * type and an entity type, the same pair GetRideTutorialScenario takes, and tutorial data loads
 * through its own call.
 */
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Tutorial.Model;

namespace Sydenor.Backend.Tutorial {
    
    public interface IRideTutorialManager {

        RideTutorialScenario GetRideTutorialScenario(RideTutorialRiderType riderType,
            RideTutorialEntityType entityType);

        Task<(int userRideId, RideTutorialRiderType riderType, RideTutorialEntityType entityType)>
            ChooseTutorialRideAsync(CancellationToken token = default);

        Task<RideTutorialData> GetTutorialDataAsync(CancellationToken token = default);
    }
}
