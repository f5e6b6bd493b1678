/*
 * Loads two optional pieces of training-screen data in the background as soon as it is
 * constructed: a ride-next recommendation and route segments. Both fetches run at the same time
 * through a wrapper that logs and swallows every exception. Initialization therefore always
 * finishes, marks the provider initialized and then invokes the optional callback. Consumers read
 * the results through properties that log a warning if read early or if the data never loaded, but
 * still return the current value, which may be null.
 */
using Sydenor.Http.Auth.Exceptions;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Recommendation;
using Sydenor.Backend.Recommendation.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Training
{
    public class TrainingAsyncDataProvider
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public RideNextRecommendationViewModel RideNext
        {
            get
            {
                if (!initialized)
                {
                    Log.Warn("The initialization is not completed yet");
                }

                if (rideNext == null)
                {
                    Log.Warn("The ride next data not available");
                }

                // A banned rider gets null even when a recommendation was fetched, so
                // SetRiderBanned also hides data that has already loaded.
                return isRiderBanned ? null : rideNext;
            }
        }

        public List<RouteSegment> RouteSegments
        {
            get
            {
                if (!initialized)
                {
                    Log.Warn("The initialization is not completed yet");
                }

                return routeSegments;
            }
        }

        public TrainingAsyncDataProvider(TrainingScreenSettings settings, Action onInitializationAction = null)
        {
            this.settings = settings;
            this.onInitializationAction = onInitializationAction;
            // The field initializers that resolve the managers run before this body, so the
            // managers are set when the fetches start.
            this.InitializeAsync().AsyncCall();
        }

        public void SetRiderBanned()
        {
            isRiderBanned = true;
        }

        private readonly TrainingScreenSettings settings;
        private bool initialized;
        private bool isRiderBanned;
        private readonly Action onInitializationAction;

        private readonly RecommendationManager recommendationManager = IoC.Get<RecommendationManager>();
        private readonly IRouteManager routeManager = IoC.Get<IRouteManager>();
        private readonly IUserAvatarManager userAvatarManager = IoC.Get<IUserAvatarManager>();
        private readonly IUserProfileManager userProfileManager = IoC.Get<IUserProfileManager>();

        private RideNextRecommendationViewModel rideNext;
        private List<RouteSegment> routeSegments;

        /// <summary>
        /// A route whose Id is 0 is treated the same as no route.
        /// </summary>
        private bool HasRoute => settings.Route != null && settings.Route.Id != 0;
        private bool HasVideoRoute => this.HasRoute && settings.Route.IsVideoRoute;

        private async Task InitializeAsync()
        {
            Task rideNextTask = FetchSafeAsync(FetchRideNextAsync, feature: "Ride Next Recommendation");
            Task routeSegmentsTask = FetchSafeAsync(FetchRouteSegmentsAsync, feature: "Route Segments");
            // WhenAll cannot fault here because FetchSafeAsync catches everything, so the two
            // lines after it always run.
            await Task.WhenAll(rideNextTask, routeSegmentsTask);

            this.initialized = true;
            this.onInitializationAction?.Invoke();
        }

        private async Task FetchRideNextAsync()
        {
            // Only classic rides on a real route get a recommendation; in every other case
            // rideNext stays null.
            if (!this.HasRoute || !settings.IsClassicRide())
            {
                return;
            }

            this.rideNext = await this.recommendationManager.GetRideNextRecommendationAsync(settings.Route.Id);
        }

        private async Task FetchRouteSegmentsAsync()
        {
            // Segments need a video route and either a classic ride or a race; otherwise
            // routeSegments stays null.
            if (!this.HasVideoRoute || !(settings.IsClassicRide() || settings.IsRace()))
            {
                return;
            }

            // Any avatar without a road bike is queried as "timetrial".
            string bikeType = this.userAvatarManager.HasRoadBike() ? "road" : "timetrial";
            var profile = await this.userProfileManager.GetUserAsync();
            // Without a profile the segments request is skipped and routeSegments stays null.
            if (profile == null)
            {
                TrainingAsyncDataProvider.Log.Warn("Cannot fetch route segments - user profile not available");
                return;
            }

            this.routeSegments = await this.routeManager.GetRouteSegmentsAsync(settings.Route.Id, bikeType, profile);
        }

        /// <summary>
        /// Cancellation, timeout, HTTP and invalid-grant failures are logged as warnings, and
        /// anything else as an error. Nothing is rethrown, so a failed fetch only leaves its field
        /// unset.
        /// </summary>
        private static async Task FetchSafeAsync(Func<Task> task, string feature)
        {
            try
            {
                await task();
            }
            catch (TaskCanceledException tce)
            {
                TrainingAsyncDataProvider.Log.Warn(
                    tce,
                    "Failed to fetch {Feature} due to task cancellation, cause: {Message}",
                    feature,
                    tce.Message
                );
            }
            catch (TimeoutException te)
            {
                TrainingAsyncDataProvider.Log.Warn(
                    te,
                    "Failed to fetch {Feature} due to timeout, cause: {Message}",
                    feature,
                    te.Message
                );
            }
            catch (HttpRequestException hre)
            {
                TrainingAsyncDataProvider.Log.Warn(
                    hre,
                    "Failed to fetch {Feature} due to http request failure, cause: {Message}",
                    feature,
                    hre.Message
                );
            }
            catch (OAuth2InvalidGrantException orige)
            {
                TrainingAsyncDataProvider.Log.Warn(
                    orige,
                    "Failed to fetch {Feature} due to invalid OAuth grant, cause: {Message}",
                    feature,
                    orige.Message
                );
            }
            catch (Exception e)
            {
                TrainingAsyncDataProvider.Log.Error(e, "Failed to fetch {Feature}, cause: {Message}", feature, e.Message);
            }
        }
    }
}
