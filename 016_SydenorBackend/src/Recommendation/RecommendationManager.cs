/*
 * Fetches the ride-next recommendation for a route from the BFF recommendation client and wraps it
 * in a view model. Exceptions from the request, or from the view model constructor on an unknown
 * mode, reach the caller.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.Recommendation.Model;

namespace Sydenor.Backend.Recommendation
{
    [UsedImplicitly]
    public class RecommendationManager : EventAggregatorSubscriber
    {
        private readonly IBffRecommendationClient recommendationClient;
        
        public RecommendationManager(IBffRecommendationClient recommendationClient) : base(null, subscribeBeginOnUIThread: true)
        {
            this.recommendationClient = recommendationClient;
        }

        public async Task<RideNextRecommendationViewModel> GetRideNextRecommendationAsync(int routeId, CancellationToken ct = default)
        {
            // The view model is built only after the request completes, so cancellation through ct
            // stops it before construction.
            return new RideNextRecommendationViewModel(await recommendationClient.GetRideNextRecommendationAsync(routeId, ct));
        }
    }
}
