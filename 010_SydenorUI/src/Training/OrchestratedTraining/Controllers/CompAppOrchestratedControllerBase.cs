/*
 * Sends training state to the companion app through the SignalR app state provider and carries out
 * actions the app sends back. The constructor routes training state changes straight to the
 * provider and subscribes to the messenger; Dispose undoes both. While training, each orchestrated
 * update pushes ride data along with the resolver's sorted riders. Device set, gear and shifting
 * messages resend the virtual gear state, and incoming actions either take a snapshot or set the
 * gear index. At the end, the summary stored by AddSummary is sent if there is one; otherwise the
 * session state is simply ended.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.DeviceSet;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Training.OrchestratedTraining;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers;

public abstract class CompAppOrchestratedControllerBase : 
    IOrchestratedController, 
    IOrchestratedUpdatable, 
    IOrchestratedEndable,
    IHandle<CompAppActionMessage>,
    IHandle<CompAppActionMessage<int>>,
    IHandle<DeviceSetDataChangedMessage>,
    IHandle<CurrentGearChangedMessage>,
    IHandle<ShiftingStateMessage>,
    IDisposable
{
    private readonly IEventAggregator messenger;
    private readonly IOrchestratedTrainingController trainingController;
    private readonly ISignalRAppStateProvider signalRAppStateProvider;
    private readonly RidersUpdateResolverOrchestratedController updateResolverController;
    private readonly SnapshotsOrchestratedController snapshotsController;
    
    private AppTrainingSessionSummaryData compAppSummary;
    private Guid trainingSessionId;

    public CompAppOrchestratedControllerBase(
        IEventAggregator messenger,
        IOrchestratedTrainingController trainingController,
        ISignalRAppStateProvider signalRAppStateProvider,
        RidersUpdateResolverOrchestratedController updateResolverController,
        SnapshotsOrchestratedController snapshotsController
    )
    {
        this.messenger = messenger;
        this.trainingController = trainingController;
        this.signalRAppStateProvider = signalRAppStateProvider;
        this.updateResolverController = updateResolverController;
        this.snapshotsController = snapshotsController;

        // A method-group subscription; Dispose removes the same provider method, so the handler is
        // detached only if Dispose is called.
        trainingController.TrainingStateChanged += signalRAppStateProvider.SetTrainingSessionState;

        messenger.Subscribe(this);
    }

    /// <summary>
    /// Sends the gear index only when the current training's device set has virtual shifting active
    /// and a shifting controller. Otherwise, including when there is no training, device set or
    /// controller, virtual gear is disabled. The top index sent is GearsCount - 1, for example 23
    /// for 24 gears.
    /// </summary>
    protected void SendVirtualGearState()
    {
        var deviceSet = this.trainingController.Training?.DeviceSet;
        var shiftingController = deviceSet?.ShiftingController;

        if (shiftingController != null && deviceSet != null && deviceSet.IsVirtualShiftingActive)
        {
            signalRAppStateProvider.SetCurrentVirtualGear(
                shiftingController.SequentialIndex,
                shiftingController.GearsCount - 1
            );
            return;
        }

        signalRAppStateProvider.DisableVirtualGear();
    }

    /// <summary>
    /// Must be called before OrchestratedEnd for the summary to be sent; a later call replaces the
    /// stored summary and session id.
    /// </summary>
    public void AddSummary(ActivitySummaryViewModel summary)
    {
        this.trainingSessionId = summary.TrainingSessionId;
        compAppSummary = AppTrainingSessionSummaryDataFactory.CreateSummary(summary);
    }

    #region IOrchestratedUpdatable

    public virtual void OrchestratedUpdate()
    {
        // Ride data is sent only in the Training state; every other state skips the update.
        if (trainingController.State != OrchestratedTrainingState.Training)
        {
            return;
        }
        
        signalRAppStateProvider.UpdateTrainingRideData(
            trainingController.Training,
            updateResolverController.UpdateResolver.SortedRiders
        );
    }

    #endregion

    #region IHandle<CompAppActionMessage>

    void IHandle<CompAppActionMessage>.Handle(CompAppActionMessage message)
    {
        HandleCompAppActionMessage(message);
    }

    /// <summary>
    /// Only TakeSnapshot is handled, and any other action type is ignored. The screenshot task is
    /// started without being awaited.
    /// </summary>
    protected virtual void HandleCompAppActionMessage(CompAppActionMessage message)
    {
        switch (message.Action)
        {
            case CompAppIncomingActionType.TakeSnapshot:
                snapshotsController.TakeManualScreenshotAsync().AsyncCall();
                break;
        }
    }

    #endregion

    #region IHandle<CompAppActionMessage<int>>

    void IHandle<CompAppActionMessage<int>>.Handle(CompAppActionMessage<int> message)
    {
        HandleCompAppActionMessage(message);
    }

    /// <summary>
    /// For SetGearIndex, message.Data goes to the shifting controller unchecked; the action is
    /// dropped when there is no training, device set or controller.
    /// </summary>
    protected virtual void HandleCompAppActionMessage(CompAppActionMessage<int> message)
    {
        switch (message.Action)
        {
            case CompAppIncomingActionType.SetGearIndex:
                var shiftingController = this.trainingController.Training?.DeviceSet?.ShiftingController;
                if (shiftingController == null)
                {
                    break;
                }

                shiftingController.SetSequentialIndex(message.Data);
                break;
        }
    }

    #endregion

    #region IHandle<DeviceSetDataChangedMessage>

    void IHandle<DeviceSetDataChangedMessage>.Handle(DeviceSetDataChangedMessage message)
    {
        // A null message causes no gear update.
        if (message == null)
        {
            return;
        }

        this.SendVirtualGearState();
    }

    #endregion

    #region IHandle<CurrentGearChangedMessage>

    void IHandle<CurrentGearChangedMessage>.Handle(CurrentGearChangedMessage message)
    {
        if (message == null)
        {
            return;
        }

        this.SendVirtualGearState();
    }

    #endregion

    #region IHandle<ShiftingStateMessage>

    void IHandle<ShiftingStateMessage>.Handle(ShiftingStateMessage message)
    {
        if (message == null)
        {
            return;
        }

        this.SendVirtualGearState();
    }

    #endregion

    #region IOrchestratedEndable

    public void OrchestratedEnd()
    {
        // With no summary stored, the session state is ended; with one, the summary is sent
        // instead and EndTrainingSessionState is not called.
        if (compAppSummary == null)
        {
            signalRAppStateProvider.EndTrainingSessionState();
            return;
        }

        signalRAppStateProvider.SetTrainingSessionSummary(compAppSummary, this.trainingSessionId);
    }

    #endregion

    #region IDisposable

    public virtual void Dispose()
    {
        trainingController.TrainingStateChanged -= signalRAppStateProvider.SetTrainingSessionState;
        messenger.Unsubscribe(this);
    }

    #endregion
}
