/*
 * Manages sending kudos during an orchestrated training. Kudos are available only when the local
 * KudosEnabled setting is on, there is a target (a network controller, or mock mode), and the
 * interface is not blocked, and every change to that availability is pushed to the app state
 * provider. A send can come from a direct SendKudos call or from a CompApp action message received
 * through the event aggregator. A successful send closes the send gate, and a background delay
 * reopens it after the cooldown. In mock mode the kudos is published back locally as a received
 * message from the main rider. Dispose cancels any pending cooldown and reports kudos as not
 * allowed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MPCommon.Messages;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Network;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class KudosOrchestratedController : IOrchestratedController, IDisposable,
        IHandle<UserSettingsLocalChangedMessage>, IHandle<CompAppActionMessage<KudosType>>
    {
        public event Action<bool> CanSendKudosChanged;

        private readonly ISignalRAppStateProvider compAppStateProvider;
        private readonly IEventAggregator messenger;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly NetworkControllerWatch networkController;
        /// <summary>
        /// Three seconds, so the cooldown delay waits 3000 ms.
        /// </summary>
        private readonly TimeSpan cooldown = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Cancelled in Dispose so a pending cooldown delay ends without reopening the gate after
        /// disposal.
        /// </summary>
        private readonly CancellationTokenSource disposeCts = new CancellationTokenSource();
        private readonly bool mockKudos;
        private readonly string mainRiderFirebaseUid;

        private bool isInterfaceBlocked;
        private bool canSendKudos = true;

        /// <summary>
        /// With the network check switched off, only the user setting counts. A disabled setting
        /// always returns false.
        /// </summary>
        public bool AreKudosAllowed(bool includeNetworkControllerCheck = true)
        {
            return userSettingsManager.GetLocalSettings().KudosEnabled
                   && (!includeNetworkControllerCheck || HasKudosTarget);
        }

        public bool AreKudosAvailable => AreKudosAllowed() && !isInterfaceBlocked;

        public bool IsInterfaceBlocked
        {
            get => isInterfaceBlocked;
            // Availability is recomputed and pushed only on a real change, so repeating the same
            // value sends nothing.
            set
            {
                if (isInterfaceBlocked == value) return;
                isInterfaceBlocked = value;
                compAppStateProvider.SetAreKudosAllowed(AreKudosAvailable);
            }
        }

        private bool HasKudosTarget => mockKudos || networkController != null;

        public bool CanSendKudos
        {
            get => canSendKudos;
            // The state provider is updated and listeners are notified only when the value flips.
            private set
            {
                if (canSendKudos != value)
                {
                    canSendKudos = value;
                    compAppStateProvider.SetCanSendKudos(value);
                    CanSendKudosChanged.SafeInvoke(handler => handler.Invoke(value));
                }
            }
        }

        public KudosOrchestratedController(
            ISignalRAppStateProvider compAppStateProvider,
            IEventAggregator messenger,
            IUserSettingsManager userSettingsManager,
            NetworkControllerWatch networkController,
            bool mockKudos = false,
            string mainRiderFirebaseUid = null)
        {
            this.compAppStateProvider = compAppStateProvider;
            this.messenger = messenger;
            this.userSettingsManager = userSettingsManager;
            this.networkController = networkController;
            this.mainRiderFirebaseUid = mainRiderFirebaseUid;

            // Mock mode needs a uid as well as the flag, so a mocked message never carries a null
            // or empty sender.
            this.mockKudos = mockKudos && !string.IsNullOrEmpty(mainRiderFirebaseUid);

            compAppStateProvider.SetAreKudosAllowed(AreKudosAvailable);

            messenger.SubscribeBeginOnUIThread(this);
        }

        /// <summary>
        /// Availability is checked before cooldown, so kudos that are disabled during a cooldown
        /// report NotAllowed rather than Cooldown. On Error the gate stays open, so the caller can
        /// retry at once.
        /// </summary>
        public SendKudosResult SendKudos(KudosType type)
        {
            if (!AreKudosAvailable)
                return SendKudosResult.NotAllowed;

            if (!CanSendKudos)
                return SendKudosResult.Cooldown;

            if (mockKudos)
            {
                DeliverMockedKudos(type);
            }
            else
            {
                if (networkController == null)
                    return SendKudosResult.Error;

                if (!networkController.TrySendKudos(type))
                    return SendKudosResult.Error;
            }

            // The gate closes before the reset is started, so a second send in the same frame gets
            // Cooldown.
            CanSendKudos = false;
            ResetCanSendKudos().AsyncCall();

            return SendKudosResult.Success;
        }

        private void DeliverMockedKudos(KudosType type)
        {
            messenger.PublishOnUIThread(new KudosReceivedMessage
            {
                Type = type,
                SenderFirebaseUid = mainRiderFirebaseUid
            });
        }

        /// <summary>
        /// After the cooldown the gate reopens. If disposal cancels the delay, the exception is
        /// swallowed and the gate stays closed.
        /// </summary>
        private async Task ResetCanSendKudos()
        {
            try
            {
                await Task.Delay((int)cooldown.TotalMilliseconds, disposeCts.Token);
                CanSendKudos = true;
            }
            catch (OperationCanceledException)
            {
                //Ignore
            }
        }

        /// <summary>
        /// KudosEnabled may have changed, so availability is pushed again. A message with no data
        /// is ignored.
        /// </summary>
        void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage message)
        {
            if (message?.Data == null)
                return;

            compAppStateProvider.SetAreKudosAllowed(AreKudosAvailable);
        }

        void IHandle<CompAppActionMessage<KudosType>>.Handle(CompAppActionMessage<KudosType> message)
        {
            // Only the SendKudos action is acted on, and the send result is discarded.
            if (message.Action != CompAppIncomingActionType.SendKudos) return;

            SendKudos(message.Data);
        }

        public void Dispose()
        {
            // Handlers are cleared first and the token is cancelled before it is disposed, so a
            // pending cooldown neither notifies nor touches the disposed source.
            CanSendKudosChanged = null;
            disposeCts.Cancel();
            disposeCts.Dispose();
            messenger.Unsubscribe(this);
            compAppStateProvider.SetAreKudosAllowed(false);
        }
    }
}
