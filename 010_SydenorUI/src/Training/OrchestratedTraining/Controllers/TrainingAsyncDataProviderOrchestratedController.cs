/*
 * Wraps a TrainingAsyncDataProvider built from the screen settings and exposes its route segments
 * and ride-next recommendation. When the provider invokes its callback, the current segments go to
 * the optional RouteSegmentsOrchestratedController to update their efforts. It also listens on the
 * event aggregator and marks the provider banned when the main rider is banned.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using Sydenor.Backend.Multiplayer.Message;
using Sydenor.Backend.Recommendation.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Settings;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class TrainingAsyncDataProviderOrchestratedController : IOrchestratedController, IDisposable,
        IHandle<UserBannedMessage>
    {
        private readonly TrainingAsyncDataProvider trainingAsyncDataProvider;
        private readonly IEventAggregator messenger;

        public List<RouteSegment> RouteSegments => trainingAsyncDataProvider.RouteSegments;
        public RideNextRecommendationViewModel RideNext => trainingAsyncDataProvider.RideNext;

        public TrainingAsyncDataProviderOrchestratedController(TrainingScreenSettings settings,
            IEventAggregator messenger,
            RouteSegmentsOrchestratedController routeSegmentsController = null)
        {
            this.messenger = messenger;
            // With no segments controller the callback does nothing. RouteSegments is read each
            // time the callback runs, not captured now.
            this.trainingAsyncDataProvider = new TrainingAsyncDataProvider(settings,
                () => { routeSegmentsController?.UpdateSegmentsEfforts(RouteSegments); });

            // Messages keep arriving until Dispose unsubscribes.
            messenger.Subscribe(this);
        }

        public void Dispose()
        {
            messenger.Unsubscribe(this);
        }

        void IHandle<UserBannedMessage>.Handle(UserBannedMessage message)
        {
            // Ban messages about other riders are ignored.
            if (message.IsMainRider)
            {
                trainingAsyncDataProvider.SetRiderBanned();
            }
        }
    }
}
