/*
 * Decides whether kudos may be sent, based on a local user setting and the presence of a session's
 * network controller, and enforces a cooldown after each successful send. Session changes and
 * local-settings change messages push the allowed state to the app state provider. Sends come
 * either from direct SendKudos calls or from CompApp action messages. The cooldown is a flag that
 * a fire-and-forget delay resets 3 seconds later, and each change of the flag is pushed to the
 * state provider and raised through CanSendKudosChanged.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaRia.Utils.Threading;
using MPCommon.Messages;
using Sydenor.Backend.Network;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;


namespace Sydenor.Backend.Kudos
{
    public class KudosManager : 
        EventAggregatorSubscriber,
        IHandle<UserSettingsLocalChangedMessage>,
        IHandle<CompAppActionMessage<KudosType>>
    {
        /// <summary>
        /// After a successful send, SendKudos returns Cooldown until this much time has passed.
        /// </summary>
        private readonly TimeSpan cooldown = TimeSpan.FromSeconds(3);
        private readonly ISignalRAppStateProvider compAppStateProvider;
        private readonly IUserSettingsManager userSettingsManager;
        /// <summary>
        /// Null until SetNewSession supplies one. While it is null, AreKudosAllowed returns false
        /// unless the network check is skipped.
        /// </summary>
        private NetworkControllerWatch networkController;
        private bool canSendKudos = true;

        public KudosManager(ISignalRAppStateProvider compAppStateProvider, IUserSettingsManager userSettingsManager) : base(null, true)
        {
            this.compAppStateProvider = compAppStateProvider ?? throw new ArgumentNullException(nameof(compAppStateProvider));
            this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
        }

        public event Action<bool> CanSendKudosChanged;

        /// <summary>
        /// Passing false checks only the user setting and ignores whether a session exists.
        /// </summary>
        public bool AreKudosAllowed(bool includeNetworkControllerCheck = true) =>
            userSettingsManager.GetLocalSettings().KudosEnabled &&
            (!includeNetworkControllerCheck || networkController != null);

        /// <summary>
        /// Calling it without an argument clears the session, which reports kudos as not allowed to
        /// the app state.
        /// </summary>
        public void SetNewSession(NetworkControllerWatch networkControllerToSet = null)
        {
            networkController = networkControllerToSet;
            compAppStateProvider.SetAreKudosAllowed(AreKudosAllowed());
        }


        public bool CanSendKudos
        {
            get => canSendKudos;
            private set
            {
                // Notifications fire only on an actual change, so repeated assignments of the same
                // value are silent.
                if (canSendKudos != value)
                {
                    canSendKudos = value;
                    compAppStateProvider.SetCanSendKudos(value);
                    CanSendKudosChanged?.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Checks run in order: disallowed gives NotAllowed, a running cooldown gives Cooldown, and
        /// a failed send gives Error. Only a successful send starts the cooldown.
        /// </summary>
        public SendKudosResult SendKudos(KudosType type)
        {
            if (!AreKudosAllowed())
            {
                return SendKudosResult.NotAllowed;
            }

            if (!CanSendKudos)
            {
                return SendKudosResult.Cooldown;
            }

            if (networkController == null)
            {
                return SendKudosResult.Error;
            }

            if (!networkController.TrySendKudos(type))
            {
                return SendKudosResult.Error;
            }

            //Cooldown is triggered after successful send
            CanSendKudos = false;
            // Not awaited, so SendKudos returns at once while the delay resets the flag in the
            // background.
            ResetCanSendKudos().AsyncCall();

            return SendKudosResult.Success;
        }

        private async Task ResetCanSendKudos()
        {
            await Task.Delay(TimeSpan.FromMilliseconds(cooldown.TotalMilliseconds));
            CanSendKudos = true;
        }

        void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage message)
        {
            // Messages without data do not refresh the allowed state.
            if (message?.Data == null)
            {
                return;
            }

            compAppStateProvider.SetAreKudosAllowed(AreKudosAllowed());
        }

        void IHandle<CompAppActionMessage<KudosType>>.Handle(CompAppActionMessage<KudosType> message)
        {
            // Only SendKudos actions are acted on, and the SendKudosResult is discarded.
            if (message.Action != CompAppIncomingActionType.SendKudos)
            {
                return;
            }

            SendKudos(message.Data);
        }
    }
}
