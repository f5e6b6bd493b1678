/*
 * Base for network-backed orchestrated controllers. The constructor hooks the network controller's
 * rider-connected, rider-removed and connection-state events; subclasses supply the rider
 * handlers. It also creates a network monitoring object whose report is sent with the session id
 * when the training ends. Disconnect notifications are queued instead of raised inside the network
 * callback, and they run during OrchestratedUpdate after the network controller's own update.
 * Dispose reverses every subscription and disposes the network controller it was given.
 */
using System;
using System.Collections.Concurrent;
using Caliburn.Micro;
using MPCommon.Model;
using NLog;
using Sydenor.Backend.Network;
using Sydenor.Backend.Training.Monitoring;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using PeldaRia.Analytics;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public abstract class NetworkOrchestratedControllerBase : IOrchestratedUpdatable, IOrchestratedEndable, IDisposable
    {
        protected static readonly ILogger Log = SydenorLogger.GetLogger();

        public NetworkControllerWatch NetworkController => networkController;

        protected readonly TrainingScreenSettings settings;
        protected readonly NetworkControllerWatch networkController;
        protected readonly IEventAggregator messenger;
        /// <summary>
        /// Drained in OrchestratedUpdate. ConcurrentQueue lets actions be enqueued from a thread
        /// other than the one that drains it.
        /// </summary>
        protected readonly ConcurrentQueue<Action> mainThreadActions = new ConcurrentQueue<Action>();

        private readonly TrainingNetworkMonitoring trainingNetworkMonitoring;
        
        public event Action<ConnectionStateChangeEventArgs> Disconnected;

        public NetworkOrchestratedControllerBase(TrainingScreenSettings settings,
            NetworkControllerWatch networkController,
            IEventAggregator messenger,
            IAnalyticEventManager analyticEventManager)
        {
            this.settings = settings;
            this.messenger = messenger;
            this.networkController = networkController;

            networkController.MultiplayerClientDataManager.RiderConnected += NetworkController_OnRiderConnected;
            networkController.MultiplayerClientDataManager.RiderRemoved += NetworkController_OnRiderRemoved;
            networkController.ClientConnectionStateChanged += NetworkController_ConnectionStateChanged;

            trainingNetworkMonitoring = new TrainingNetworkMonitoring(analyticEventManager, messenger, networkController.MpSessionMonitor);

            messenger.Subscribe(this);
        }

        /// <summary>
        /// Only a Disconnected state is acted on: the reason is logged and Disconnected is queued
        /// with the captured state.
        /// </summary>
        protected virtual void NetworkController_ConnectionStateChanged(ConnectionStateChangeEventArgs state)
        {
            if (state.ConnectionState != ConnectionStateType.Disconnected)
                return;

            Log.Warn("Network connection refused reason:{DisconnectedReason}", state.DisconnectedReason);

            mainThreadActions.Enqueue(() => { Disconnected.SafeInvoke(handler => handler.Invoke(state)); });
        }

        protected abstract void NetworkController_OnRiderRemoved(NetRider rider);

        protected abstract void NetworkController_OnRiderConnected(NetRider rider);

        public virtual void OrchestratedUpdate()
        {
            networkController.Update();

            // Drains until empty, including any actions enqueued while draining.
            while (mainThreadActions.TryDequeue(out var action))
                action();
        }

        public void OrchestratedEnd()
        {
            trainingNetworkMonitoring.Send(settings.SessionId);
        }

        public virtual void Dispose()
        {
            networkController.MultiplayerClientDataManager.RiderConnected -= NetworkController_OnRiderConnected;
            networkController.MultiplayerClientDataManager.RiderRemoved -= NetworkController_OnRiderRemoved;
            networkController.ClientConnectionStateChanged -= NetworkController_ConnectionStateChanged;
            // The network controller is disposed here, so it must not be used after this
            // controller is disposed.
            networkController.Dispose();
            messenger.Unsubscribe(this);

            Disconnected = null;
        }
    }
}
