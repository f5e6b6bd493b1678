/*
 * Base for companion-app controllers: pushes the training's state to the app through
 * ISignalRAppStateProvider and reacts to actions the app sends back. The constructor forwards
 * every TrainingStateChanged to the provider and subscribes to the event aggregator. Dispose
 * undoes both, so overrides of Dispose must call the base. Each update sends ride data and sorted
 * riders while training runs, and gear and shifting messages resend the virtual gear state.
 * OrchestratedEnd sends either the stored summary or a plain end of session, and subclasses add
 * actions by overriding the two HandleCompAppActionMessage overloads.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Device.DeviceSet;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Training.OrchestratedTraining;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using ILogger = NLog.ILogger;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public abstract class TrainingCompAppOrchestratedControllerBase :
        IOrchestratedController, IOrchestratedUpdatable, IOrchestratedEndable,
        IHandle<CompAppActionMessage>, IHandle<CompAppActionMessage<int>>, IHandle<DeviceSetDataChangedMessage>,
        IHandle<CurrentGearChangedMessage>, IHandle<ShiftingStateMessage>, IDisposable
    {
        private readonly IEventAggregator messenger;
        private readonly IOrchestratedTrainingController trainingController;
        private readonly ISignalRAppStateProvider signalRAppStateProvider;
        private readonly TrainingUpdateResolverOrchestratedController updateResolverController;
        private readonly SnapshotsOrchestratedController snapshotsController;

        /// <summary>
        /// Set by AddSummary; while it is null, OrchestratedEnd only ends the session state.
        /// </summary>
        private AppTrainingSessionSummaryData compAppSummary;
        private Guid trainingSessionId;


        public TrainingCompAppOrchestratedControllerBase(IEventAggregator messenger,
            IOrchestratedTrainingController trainingController,
            ISignalRAppStateProvider signalRAppStateProvider,
            TrainingUpdateResolverOrchestratedController updateResolverController,
            SnapshotsOrchestratedController snapshotsController)
        {
            this.messenger = messenger;
            this.trainingController = trainingController;
            this.signalRAppStateProvider = signalRAppStateProvider;
            this.updateResolverController = updateResolverController;
            this.snapshotsController = snapshotsController;

            trainingController.TrainingStateChanged += signalRAppStateProvider.SetTrainingSessionState;
            messenger.Subscribe(this);
        }


        /// <summary>
        /// Sends the current index and the highest index, so 24 gears give a top index of 23. If
        /// the training, device set or shifting controller is missing, or shifting control is not
        /// available, virtual gears are disabled on the app instead.
        /// </summary>
        protected void SendVirtualGearState()
        {
            var deviceSet = trainingController.Training?.DeviceSet;
            var shiftingController = deviceSet?.ShiftingController;
            if (shiftingController != null && deviceSet != null)
            {
                if (deviceSet.ShiftingAdapter?.ShiftingControlAvailable == true)
                {
                    signalRAppStateProvider.SetCurrentVirtualGear(shiftingController.SequentialIndex,
                        shiftingController.GearsCount - 1);
                    return;
                }
            }

            signalRAppStateProvider.DisableVirtualGear();
        }

        public void AddSummary(ActivitySummaryViewModel summary)
        {
            trainingSessionId = summary.TrainingSessionId;
            compAppSummary = AppTrainingSessionSummaryDataFactory.CreateSummary(summary);
        }


        public virtual void OrchestratedUpdate()
        {
            // In any state other than Training no ride data is sent.
            if (trainingController.State != OrchestratedTrainingState.Training)
            {
                return;
            }

            signalRAppStateProvider.UpdateTrainingRideData(trainingController.Training,
                updateResolverController.UpdateResolver.SortedRiders);
        }

        /// <summary>
        /// Explicit interface handlers only forward to the virtual methods, so subclasses override
        /// those instead.
        /// </summary>
        void IHandle<CompAppActionMessage>.Handle(CompAppActionMessage message)
        {
            HandleCompAppActionMessage(message);
        }

        protected virtual void HandleCompAppActionMessage(CompAppActionMessage message)
        {
            // Only TakeSnapshot is handled here; other actions are ignored unless a subclass
            // handles them.
            switch (message.Action)
            {
                case CompAppIncomingActionType.TakeSnapshot:

                    // Fire-and-forget: the screenshot task is not awaited, and AsyncCall is given
                    // the member name.
                    snapshotsController.TakeManualScreenshotAsync()
                        .AsyncCall(memberName: "HandleCompAppActionMessage");
                    break;
            }
        }

        void IHandle<CompAppActionMessage<int>>.Handle(CompAppActionMessage<int> message)
        {
            HandleCompAppActionMessage(message);
        }

        protected virtual void HandleCompAppActionMessage(CompAppActionMessage<int> message)
        {
            switch (message.Action)
            {
                case CompAppIncomingActionType.SetGearIndex:
                    // If there is no training, device set or shifting controller, the request is
                    // dropped.
                    var shiftingController = trainingController.Training?.DeviceSet?.ShiftingController;
                    if (shiftingController == null)
                    {
                        return;
                    }

                    // message.Data is used as the sequential gear index with no range check here.
                    shiftingController.SetSequentialIndex(message.Data);
                    break;
            }
        }

        void IHandle<DeviceSetDataChangedMessage>.Handle(DeviceSetDataChangedMessage message)
        {
            // Null messages are ignored. All three device and shifting messages lead to the same
            // full resend of gear state.
            if (message == null)
            {
                return;
            }

            SendVirtualGearState();
        }

        void IHandle<CurrentGearChangedMessage>.Handle(CurrentGearChangedMessage message)
        {
            if (message == null)
            {
                return;
            }

            SendVirtualGearState();
        }

        void IHandle<ShiftingStateMessage>.Handle(ShiftingStateMessage message)
        {
            if (message == null)
            {
                return;
            }

            SendVirtualGearState();
        }


        /// <summary>
        /// AddSummary must be called before this for the summary to reach the app.
        /// </summary>
        public void OrchestratedEnd()
        {
            if (compAppSummary == null)
            {
                signalRAppStateProvider.EndTrainingSessionState();
                return;
            }

            signalRAppStateProvider.SetTrainingSessionSummary(compAppSummary, trainingSessionId);
        }

        public virtual void Dispose()
        {
            trainingController.TrainingStateChanged -= signalRAppStateProvider.SetTrainingSessionState;
            messenger.Unsubscribe(this);
        }
    }
}
