/*
 * Contract for sending training analytics: one call when an activity start is requested, and
 * completed-activity overloads for warmup, cooldown, route training, a prepared data bundle, or no
 * argument.
 */
using System.Threading.Tasks;
using Sydenor.Backend.Training.Route;
using MPCommon.Messages;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Utils.Training;

namespace Sydenor.Backend.Training.Analytics
{
    public interface ITrainingAnalyticsManager
    {
        Task SendActivityStartRequestedAsync(TrainingPrepareSettingsData settings, bool deviceReady);

        Task SendActivityCompletedAsync(WarmupTraining warmup, bool videoAvailable, ConnectionLimitationStatus status, double powerRation);

        Task SendActivityCompletedAsync(CooldownTraining cooldown, bool videoAvailable, ConnectionLimitationStatus status, double powerRation);

        /// <summary>
        /// The generic overload accepts a route training of any rider type derived from
        /// BaseRouteRider. Unlike the warmup and cooldown forms, it takes no connection limitation
        /// status.
        /// </summary>
        Task SendActivityCompletedAsync<TRider>(BaseRouteTraining<TRider> workout, bool videoAvailable, double powerRation)
            where TRider : BaseRouteRider;

        Task SendActivityCompletedAsync(IRouteActivityAnalyticsData analyticsData);

        Task SendActivityCompletedAsync();
    }
}
