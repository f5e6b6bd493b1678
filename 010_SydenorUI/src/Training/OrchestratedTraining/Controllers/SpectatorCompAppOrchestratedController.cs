/*
 * Keeps the SignalR app state in step with a spectator session. The constructor subscribes to the
 * event aggregator and marks the session phase as Active. Each orchestrated update sends the
 * followed rider and the resolver's sorted riders, and OrchestratedEnd closes the session state. A
 * CompApp Stop action finishes the spectator session, and Dispose unsubscribes from messages.
 */
#nullable enable
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Caliburn.Micro;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class SpectatorCompAppOrchestratedController : IOrchestratedController, IOrchestratedUpdatable, IOrchestratedEndable,
        IHandle<CompAppActionMessage>
    {
        private readonly IEventAggregator messenger;
        private readonly ISignalRAppStateProvider signalRAppStateProvider;
        private readonly SpectatorOrchestratedController spectatorController;
        private readonly SpectatorUpdateResolverOrchestratedController spectatorUpdateResolverController;

        public SpectatorCompAppOrchestratedController(IEventAggregator messenger, ISignalRAppStateProvider signalRAppStateProvider, SpectatorOrchestratedController spectatorController,
            SpectatorUpdateResolverOrchestratedController spectatorUpdateResolverController)
        {
            this.messenger = messenger;
            this.signalRAppStateProvider = signalRAppStateProvider;
            this.spectatorController = spectatorController;
            this.spectatorUpdateResolverController = spectatorUpdateResolverController;
            messenger.Subscribe(this);
            
            // The phase is set in the constructor, so the app state reads Active as soon as this
            // controller is created.
            signalRAppStateProvider.SetTrainingSessionPhase(AppTrainingSessionPhaseType.Active);
        }

        public void OrchestratedUpdate()
        {
            // The sorted rider list is read from the resolver held by the spectator update
            // resolver controller.
            signalRAppStateProvider.UpdateTrainingRideData(
                spectatorController.FollowedRider, 
                spectatorUpdateResolverController.UpdateResolver.SortedRiders);
        }

        public void OrchestratedEnd()
        {
            signalRAppStateProvider.EndTrainingSessionState();
        }

        public void Dispose()
        {
            messenger.Unsubscribe(this);
        }

        public void Handle(CompAppActionMessage message)
        {
            // Actions other than Stop are ignored.
            if (message.Action == CompAppIncomingActionType.Stop)
            {
                spectatorController.FinishSpectatorSession();
            }
        }
    }
}
