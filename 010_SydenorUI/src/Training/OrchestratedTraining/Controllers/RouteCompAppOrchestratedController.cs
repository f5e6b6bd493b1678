/*
 * Connects a route training session to the companion app through the SignalR app state. Outward,
 * it pushes training state, warm-up and cooldown ride data, countdowns and the teleport
 * confirmation dialog. Inward, it turns app actions into calls on the training, training-end,
 * warm-up, cooldown, pace partner and teleport controllers. Actions without a payload arrive
 * through the HandleCompAppActionMessage overrides and fall back to the base class when not
 * handled here, while typed payloads arrive through the explicit IHandle implementations. A
 * teleport takes two steps: OpenTeleportDialog stores the distance, and a later Continue answer
 * applies it. The constructor's event subscriptions are undone in Dispose.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.AppState.Models.Dialog;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Utils;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class RouteCompAppOrchestratedController : TrainingCompAppOrchestratedControllerBase,
        IOrchestratedController,
        IHandle<CompAppActionMessage<CompAppPacePartnerAdjustAction>>,
        IHandle<CompAppActionMessage<CompAppDialogActionData>>,
        IHandle<CompAppActionMessage<CompAppChangePositionData>>
    {
        private readonly RouteTrainingOrchestratedController trainingController;
        private readonly TrainingEndOrchestratedController trainingEndController;
        private readonly ISignalRAppStateProvider signalRAppStateProvider;
        private readonly TeleportOrchestratedController teleportController;
        private readonly PacePartnerRidersOrchestratedController pacePartnerController;
        private readonly WarmUpOrchestratedController warmUpController;
        private readonly CooldownOrchestratedController cooldownController;

        /// <summary>
        /// Distance from the most recent OpenTeleportDialog call, read only when a Continue answer
        /// for the ConfirmTeleport dialog arrives; a second OpenTeleportDialog before that answer
        /// overwrites it, and it is 0 until the first call.
        /// </summary>
        private double pendingTeleportDistance;

        /// <summary>
        /// Raised when the app sends ToggleGui; this class changes nothing itself and leaves the
        /// toggle to subscribers.
        /// </summary>
        public event Action ToggleGuiRequested;
        /// <summary>
        /// Raised with the distance carried by an incoming ChangePosition payload.
        /// </summary>
        public event Action<double> TeleportRequested;
        /// <summary>
        /// Raised after any ConfirmTeleport dialog answer, whether or not it was Continue.
        /// </summary>
        public event Action CloseTeleportDialogRequested;

        /// <summary>
        /// The last three controllers are optional; when one is null, its app actions (EndWarmup,
        /// EndCooldown, pace partner changes) are dropped without error by the null-conditional
        /// calls below.
        /// </summary>
        public RouteCompAppOrchestratedController(
            RouteTrainingOrchestratedController trainingController,
            TrainingEndOrchestratedController trainingEndController,
            TrainingUpdateResolverOrchestratedController updateResolverController,
            ISignalRAppStateProvider signalRAppStateProvider,
            IEventAggregator messenger,
            SnapshotsOrchestratedController snapshotsController,
            TeleportOrchestratedController teleportController,
            PacePartnerRidersOrchestratedController pacePartnerController = null,
            WarmUpOrchestratedController warmUpController = null,
            CooldownOrchestratedController cooldownController = null)
            : base(messenger, trainingController, signalRAppStateProvider, updateResolverController, snapshotsController)
        {
            this.trainingController = trainingController;
            this.trainingEndController = trainingEndController;
            this.signalRAppStateProvider = signalRAppStateProvider;
            this.teleportController = teleportController;
            this.pacePartnerController = pacePartnerController;
            this.warmUpController = warmUpController;
            this.cooldownController = cooldownController;
            
            // The warm-up and cooldown state events feed the app state through the same method
            // group that Dispose removes, so the later -= matches exactly these handlers.
            this.trainingController.WarmUpTrainingStateChanged += this.signalRAppStateProvider.SetTrainingSessionState;
            this.trainingController.CooldownTrainingStateChanged += this.signalRAppStateProvider.SetTrainingSessionState;
            this.trainingController.StateChanged += OnTrainingStateChanged;
        }

        /// <summary>
        /// After the base update, ride data is pushed for the warm-up or cooldown training object
        /// when the state is WarmUp or Cooldown; in every other state this override adds nothing.
        /// </summary>
        public override void OrchestratedUpdate()
        {
            base.OrchestratedUpdate();

            switch (this.trainingController.State)
            {
                case OrchestratedTrainingState.WarmUp:
                    this.signalRAppStateProvider.UpdateTrainingRideData(this.trainingController.WarmUpTraining, null);
                    break;
                case OrchestratedTrainingState.Cooldown:
                    this.signalRAppStateProvider.UpdateTrainingRideData(this.trainingController.CooldownTraining, null);
                    break;
            }
        }

        public void UpdateCountdown(float countdown)
        {
            signalRAppStateProvider.SetCountdown(countdown);
        }

        /// <summary>
        /// The distance is stored before the dialog opens, and the teleport itself happens only
        /// when the app answers the dialog with Continue.
        /// </summary>
        public void OpenTeleportDialog(double distance)
        {
            this.pendingTeleportDistance = distance;

            this.signalRAppStateProvider.SetTrainingSessionDialog(AppTrainingSessionDialogType.ConfirmTeleport);
        }

        public void CloseTeleportDialog()
        {
            this.signalRAppStateProvider.CloseTrainingSessionDialog(AppTrainingSessionDialogType.ConfirmTeleport);
        }

        /// <summary>
        /// Virtual gear state is resent only when the state becomes Training or WarmUp; all other
        /// states are ignored.
        /// </summary>
        private void OnTrainingStateChanged(OrchestratedTrainingState state)
        {
            switch (state)
            {
                case OrchestratedTrainingState.Training:
                case OrchestratedTrainingState.WarmUp:
                    SendVirtualGearState();
                    break;
            }
        }

        /// <summary>
        /// Removes the three handlers added in the constructor before the base cleanup; without
        /// this, trainingController would keep calling into a disposed instance.
        /// </summary>
        public override void Dispose()
        {
            this.trainingController.WarmUpTrainingStateChanged -= this.signalRAppStateProvider.SetTrainingSessionState;
            this.trainingController.CooldownTrainingStateChanged -= this.signalRAppStateProvider.SetTrainingSessionState;
            this.trainingController.StateChanged -= OnTrainingStateChanged;
            base.Dispose();
        }

        /// <summary>
        /// Action types listed here are consumed and never reach the base handler; any other type
        /// is passed to base.
        /// </summary>
        protected override void HandleCompAppActionMessage(CompAppActionMessage message)
        {
            switch (message.Action)
            {
                case CompAppIncomingActionType.Pause:
                    this.trainingController.TryPauseTraining();
                    break;

                case CompAppIncomingActionType.Resume:
                    this.trainingController.TryResumeTraining();
                    break;

                case CompAppIncomingActionType.Stop:
                    this.trainingEndController.FinishTraining();
                    break;
                
                case CompAppIncomingActionType.EndWarmup:  
                    this.warmUpController?.FinishWarmUp();
                    break;
                
                case CompAppIncomingActionType.EndCooldown:
                    this.cooldownController?.FinishCooldown();
                    break;

                case CompAppIncomingActionType.ToggleGui:
                    ToggleGuiRequested?.SafeInvoke(h => h(), null);
                    break;

                case CompAppIncomingActionType.PacePartnerGroupIncrease:
                    // True raises the group's power and false lowers it.
                    this.pacePartnerController?.PacePartnerManager.GroupAdjustRiderPower(true);
                    break;

                case CompAppIncomingActionType.PacePartnerGroupDecrease:
                    this.pacePartnerController?.PacePartnerManager.GroupAdjustRiderPower(false);
                    break;

                // ToggleSaveFtp is consumed with no effect, so the base handler never sees it.
                case CompAppIncomingActionType.ToggleSaveFtp:
                    break;

                default:
                    base.HandleCompAppActionMessage(message);
                    break;
            }
        }

        /// <summary>
        /// PacePartnerRemove is dropped here, and every other int-payload action goes to the base
        /// handler.
        /// </summary>
        protected override void HandleCompAppActionMessage(CompAppActionMessage<int> message)
        {
            if (message.Action == CompAppIncomingActionType.PacePartnerRemove)
                return;

            base.HandleCompAppActionMessage(message);
        }

        /// <summary>
        /// Acts only on PacePartnerAdjust with data, setting the rider with the given Id to the
        /// given Wkg; a missing pace partner controller or manager makes it a no-op.
        /// </summary>
        void IHandle<CompAppActionMessage<CompAppPacePartnerAdjustAction>>.Handle(CompAppActionMessage<CompAppPacePartnerAdjustAction> message)
        {
            if (message.Action != CompAppIncomingActionType.PacePartnerAdjust)
                return;

            if (message.Data == null)
                return;

            this.pacePartnerController?.PacePartnerManager?.UpdateRiderPower(message.Data.Id, message.Data.Wkg, true);
        }

        /// <summary>
        /// Only ConfirmTeleport answers are handled: Continue moves the main rider by
        /// pendingTeleportDistance, while any other answer only closes the dialog, and the close
        /// request is raised in both cases.
        /// </summary>
        void IHandle<CompAppActionMessage<CompAppDialogActionData>>.Handle(CompAppActionMessage<CompAppDialogActionData> message)
        {
            if (message.Action != CompAppIncomingActionType.DialogAction)
                return;

            if (message.Data == null)
                return;

            if (message.Data.Type != AppTrainingSessionDialogType.ConfirmTeleport)
                return;

            if (message.Data.Action == CompAppDialogActionType.Continue)
            {
                this.teleportController.ChangeMainRiderPosition(this.pendingTeleportDistance);
            }

            CloseTeleportDialogRequested?.SafeInvoke(h => h(), null);
        }

        /// <summary>
        /// A ChangePosition without data is ignored; otherwise the distance goes to
        /// TeleportRequested subscribers unchanged.
        /// </summary>
        void IHandle<CompAppActionMessage<CompAppChangePositionData>>.Handle(CompAppActionMessage<CompAppChangePositionData> message)
        {
            if (message.Action != CompAppIncomingActionType.ChangePosition)
                return;

            if (message.Data == null)
                return;

            TeleportRequested?.SafeInvoke(h => h(message.Data.Distance), null);
        }
    }
}
