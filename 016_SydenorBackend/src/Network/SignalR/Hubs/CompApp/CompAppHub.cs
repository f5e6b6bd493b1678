/*
 * Links the app's state provider to a companion app over a SignalR hub. Events from the provider
 * for app-state changes, ride data and actions become outbound "StateUpdate", "RideData" and
 * "SendAction" calls, and these go out only while the hub is connected and the companion has
 * reported Connected. Incoming "ConnectionState", "CompAppAction" and "CompAppStateUpdate"
 * messages either update the companion's state or are republished on the event aggregator.
 * ConnectInternalAsync connects, registers the incoming handlers and then sends a handshake. A
 * keep-alive runs when DoRefreshAsync finds it due, and state updates pass through a shared queue
 * that is emptied on each hub connect and on each companion disconnect.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.AppState.Models.Action;
using Sydenor.Backend.Network.SignalR.AppState.Models.Training;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models;
using Sydenor.Backend.Utils;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp
{
  public class CompAppHub : BaseSignalRHub
  {
    /// <summary>
    /// Used in seconds, both as the clock interval of the keep-alive schedule and for the delay
    /// before the next run on each hub connect.
    /// </summary>
    private const int KeepAliveIntervalSeconds = 60;

    private readonly SchedulePolicyAsync               keepAliveScheduler;
    private readonly ISignalRAppStateProvider          appStateProvider;
    private readonly string                            appVersion;
    /// <summary>
    /// Holds app-state snapshots so they are sent one at a time in arrival order.
    /// </summary>
    private readonly ConcurrentQueue<IAppState>        appChangeStateQueue = new ConcurrentQueue<IAppState>();

    public int ProtocolVersion => 3;

    public CompAppState CompAppConnectionState { get; private set; }

    public CompAppDeviceInfoData ConnectedDeviceInfo { get; private set; }

    /// <summary>
    /// Both conditions are needed: after a hub drop, CompAppConnectionState keeps its last value,
    /// but HubConnected turns false.
    /// </summary>
    public bool ComAppOnline => HubConnected && CompAppConnectionState == CompAppState.Connected;

    public CompAppHub(ISignalRProvider signalRProvider, ISignalRAppStateProvider appStateProvider, IEventAggregator messenger, string appVersion) : base(signalRProvider, messenger)
    {
      this.appVersion      = appVersion;
      this.appStateProvider = appStateProvider;
      // These handlers are removed again in DoDisposeManaged, and each of them returns early while
      // ComAppOnline is false.
      this.appStateProvider.RideDataChanged        += this.OnRideChanged;
      this.appStateProvider.AppStateChanged        += this.OnAppStateChanged;
      this.appStateProvider.SendActionEvent        += this.OnSendAction;
      // Each tick sends KeepAlive only while the hub is connected, and it reports an exception as
      // Failed instead of throwing it.
      this.keepAliveScheduler                      =  SchedulePolicyFactory.ClockSchedulePolicyAsync(KeepAliveIntervalSeconds, async tick =>
      {
        try
        {
          if (this.HubConnected)
          {
            await this.SendData("KeepAlive");
          }

          return ScheduledActionResultFactory.Successful;
        }
        catch (Exception e)
        {
          BaseSignalRHub.Log.Warn(e, EnhanceLog("KeepAlive failed"));
          return ScheduledActionResultFactory.Failed;
        }
      });
      // The schedule starts idle: OnHubConnectionStateChanged sets the first run, and the run
      // itself happens when DoRefreshAsync calls RunIfScheduled.
      this.keepAliveScheduler.ScheduleNotRun();
    }

    private async Task SendActionAsync(SendActionType type, ISendActionData data)
    {
      if (!ComAppOnline)
      {
        return;
      }

      try
      {
        // Null data is sent as an empty string, and the action type travels as a separate argument
        // next to the JSON.
        var dataString = data == null ? string.Empty : JsonUtils.ToJSON(data);
        await this.SendData("SendAction", type, dataString);
      }
      catch (Exception e)
      {
        BaseSignalRHub.Log.Warn(e, EnhanceLog("Failed to send SignalR message with SendAction data"));
      }
    }

    protected override void OnSignalRReconnected()
    {
      // Sends the handshake again without awaiting it; CompHandshakeAsync logs its own failures.
      this.CompHandshakeAsync().ConfigureAwait(false);
    }

    protected override void OnHubConnectionStateChanged()
    {
      if (this.HubConnected)
      {
        this.keepAliveScheduler.ScheduleNextRun(KeepAliveIntervalSeconds);
        // Drops snapshots queued before the connect so that stale states are not sent on the new
        // connection.
        appChangeStateQueue.Clear();
      }
      else
      {
        this.keepAliveScheduler.ScheduleNotRun();
        this.ConnectedDeviceInfo = null;
        // The companion is reported as Disconnected with an empty device info, not null.
        this.PushConnectionMessage(CompAppState.Disconnected, null);
      }

      // This is published on both branches, after the disconnect message above.
      this.messenger?.PublishOnCurrentThread(new CompAppHubConnectionChangeStateMessage(this.HubConnectionState));
    }

    protected override async Task<bool> ConnectInternalAsync()
    {
      // A hub that is already connected or connecting counts as success, so a second connect is
      // not started.
      if (this.HubConnected || this.HubConnecting)
      {
        return true;
      }

      BaseSignalRHub.Log.Info(EnhanceLog("Try to connect"));
      try
      {
        await this.SignalRProvider.ConnectAsync().ConfigureAwait(false);
        this.DisconnectedByNetwork = false;
        // Handlers are registered before the handshake goes out, so a reply that arrives straight
        // after it finds a handler.
        this.RegisterIncomingMessages();
        await this.CompHandshakeAsync().ConfigureAwait(false);
        // Cancels any pending retry. This also happens when the handshake fails, because
        // CompHandshakeAsync does not rethrow.
        this.ReconnectScheduler.ScheduleNotRun();
        BaseSignalRHub.Log.Info(EnhanceLog("Connected"));
      }
      catch (Exception e)
      {
        BaseSignalRHub.Log.Warn(e, EnhanceLog("Connect error"));
        this.messenger?.PublishOnCurrentThread(new CompAppHubConnectionChangeStateMessage(SignalRProvider.State, e.Message));
        // A failed connect publishes the provider state with the error text and schedules a retry
        // in 2.
        this.ReconnectScheduler.ScheduleNextRun(2);
        return false;
      }

      return true;
    }

    protected override void RegisterIncomingMessages()
    {
      this.SignalRProvider.On<ConnectionStateData>("ConnectionState", data =>
      {
        this.SetCompAppConnectionState(data);
        BaseSignalRHub.Log.Info(this.EnhanceLog("Incoming message, Name:{Name}, Data:{Data}"), "ConnectionState", data?.Status);
      });
      this.SignalRProvider.On<string, string>("CompAppAction", (action, data) =>
      {
        BaseSignalRHub.Log.Info(this.EnhanceLog("Incoming message, Name:{Name}, Action:{Action}, Data:{Data}"),
          "CompAppAction",
          action,
          data);
        try
        {
          // Errors from parsing or processing are logged here, so they do not leave the handler.
          var message = CompAppIncomingDataFactory.CreateMessage(action, data);
          this.ProcessMessage(message);
        }
        catch (Exception e)
        {
          BaseSignalRHub.Log.Warn(e, this.EnhanceLog("Unable to process incoming message, Name:{Name}, Action:{Action}, Data:{Data}"), "CompAppAction", action, data);
        }
      });
      this.SignalRProvider.On<string>("CompAppStateUpdate", appState =>
      {
        // The companion's state is not interpreted here; the raw string is republished.
        this.messenger?.PublishOnCurrentThread(new CompAppStateUpdateMessage(appState));
        BaseSignalRHub.Log.Info(this.EnhanceLog("Incoming message, Name:{Name}, Data:{Data}"),
          "CompAppStateUpdate",
          appState);
      });
    }

    protected override void DoDisposeManaged()
    {
      this.appStateProvider.AppStateChanged -= OnAppStateChanged;
      this.appStateProvider.RideDataChanged -= OnRideChanged;
      this.appStateProvider.SendActionEvent -= OnSendAction;
      base.DoDisposeManaged();
    }

    private async Task CompStateUpdateAsync(IAppState appState)
    {
      if (!ComAppOnline)
      {
        return;
      }

      try
      {
        var dataString = appState == null ? string.Empty : JsonUtils.ToJSON(appState);
        await this.SendData("StateUpdate", dataString);
      }
      catch (Exception e)
      {
        BaseSignalRHub.Log.Warn(e, EnhanceLog("Failed to send SignalR message with application state update"));
      }
    }

    /// <summary>
    /// Ignored while the hub is disconnected. Connected stores the device info, pushes the current
    /// state and publishes; Disconnected clears the device info and the queue. Any other status
    /// only updates the property.
    /// </summary>
    private void SetCompAppConnectionState(ConnectionStateData data)
    {
      if (!HubConnected)
      {
        return;
      }

      this.CompAppConnectionState = data.Status;
      switch (data.Status)
      {
        case CompAppState.Connected:
          this.ConnectedDeviceInfo = data.DeviceInfo;
          // This works only because CompAppConnectionState was set above: ComAppOnline is true
          // now, so the current state is queued and sent.
          this.OnAppStateChanged(appStateProvider, new AppStateEventArgs(appStateProvider.AppState));
          this.PushConnectionMessage(CompAppState.Connected, data.DeviceInfo);
          break;
        case CompAppState.Disconnected:
          this.ConnectedDeviceInfo = null;
          this.PushConnectionMessage(CompAppState.Disconnected, null);
          appChangeStateQueue.Clear();
          break;
      }
    }

    /// <summary>
    /// Sends DeviceName, appVersion and protocol 3 as JSON, and logs any failure without rethrowing
    /// it.
    /// </summary>
    private async Task CompHandshakeAsync()
    {
      try
      {
        BaseSignalRHub.Log.Info(this.EnhanceLog("Try to send handshake for: Device:{Device}, Version:{Version}, Protocol:{Protocol}"),
          this.appStateProvider.DeviceName, this.appVersion, this.ProtocolVersion);
        await this.SendData("Handshake",
            JsonUtils.ToJSON(new CompAppHandshakeData
            {
              DeviceName = this.appStateProvider.DeviceName,
              Version    = this.appVersion,
              Protocol   = this.ProtocolVersion
            }));
        BaseSignalRHub.Log.Info(this.EnhanceLog("Handshake has been sent successfully"));
      }
      catch (Exception e)
      {
        BaseSignalRHub.Log.Warn(e, this.EnhanceLog("Handshake failed, cause: {Message}"), e.Message);
      }
    }

    /// <summary>
    /// This method has no ComAppOnline check of its own; OnRideChanged performs it.
    /// </summary>
    private async Task RideDataUpdateAsync(AppTrainingData rideData)
    {
      try
      {
        var dataString = rideData == null ? string.Empty : JsonUtils.ToJSON(rideData);
        await this.SendData("RideData", dataString);
      }
      catch (Exception e)
      {
        BaseSignalRHub.Log.Warn(e, EnhanceLog("Failed to send SignalR message with ride data update to CompApp."));
      }
    }

    private void OnAppStateChanged(object sender, AppStateEventArgs appState)
    {
      if (!ComAppOnline)
      {
        return;
      }

      appChangeStateQueue.Enqueue(appState.AppState);
      // Each change starts its own drain without awaiting it, and the drain empties the shared
      // queue.
      ProcessAppChangeStateQueue().AsyncCall();
    }

    private async Task ProcessAppChangeStateQueue()
    {
      while (true)
      {
        if (appChangeStateQueue == null || appChangeStateQueue.Count == 0)
        {
          break;
        }

        // TryDequeue can fail if another drain took the item first; the loop then checks the count
        // again.
        if (appChangeStateQueue.TryDequeue(out var appState))
        {
          await this.CompStateUpdateAsync(appState);
        }
      }
    }

    private void OnRideChanged(object sender, RideDataEventArgs rideData)
    {
      if (this.ComAppOnline)
      {
        this.RideDataUpdateAsync(rideData.RideData).AsyncCall();
      }
    }

    private void OnSendAction(object sender, SendActionEventArgs sendAction)
    {
      if (this.ComAppOnline)
      {
        this.SendActionAsync(sendAction.Type, sendAction.Data);
      }
    }

    /// <summary>
    /// Returns quietly while the hub is disconnected. In debug mode it logs the arguments joined
    /// with no separator.
    /// </summary>
    private async Task SendData(string method, params object[] data)
    {
      if (!this.HubConnected)
      {
        return;
      }

      await this.SignalRProvider.SendAsync(method, data);
      if (BaseSignalRHub.Debug)
      {
        BaseSignalRHub.Log.Debug(this.EnhanceLog("SendData Method:{Method}, Data:{Data}"), method, string.Concat(data));
      }
    }

    private void PushConnectionMessage(CompAppState action, CompAppDeviceInfoData data)
    {
      if (data == null)
      {
        // Subscribers always receive a device-info object, even on a disconnect.
        data = new CompAppDeviceInfoData();
      }

      this.messenger?.PublishOnCurrentThread(new CompAppConnectionMessage(action, data));
    }

    private void ForceSendAppState()
    {
      // Resends the current state through the queue, which works only while the companion is
      // online.
      this.OnAppStateChanged(appStateProvider, new AppStateEventArgs(appStateProvider.AppState));
    }

    public void ProcessMessage(CompAppActionMessage message)
    {
      // A start action is passed on only from NoRide, any other action (it acts on the ride, up to
      // its summary) only in Ride, and DialogAction in any state; otherwise the companion is sent
      // the current state to correct its view.
      if (message.Action.IsStartTrainingSessionAction())
      {
        // For example, StartWorkout arriving during Ride is not passed on: the state is resent and
        // a warning is logged.
        if (appStateProvider.AppState.State == AppStateType.NoRide)
        {
          this.messenger?.PublishOnCurrentThread(message);
        }
        else
        {
          this.ForceSendAppState();
          Log.Warn(this.EnhanceLog("Duplicity start of {Action} from CompApp when current app state is in ride"), message.Action);
        }
      }
      else if (appStateProvider.AppState.State == AppStateType.Ride ||
               message.Action.IsAppStateAgnosticAction())
      {
        this.messenger?.PublishOnCurrentThread(message);
      }
      else
      {
        this.ForceSendAppState();
        Log.Warn(this.EnhanceLog("The incoming action message can not be processed because app state do not allow to process this message. State [{State}], action message type [{Action}]"), appStateProvider.AppState.State, message.Action);
      }
    }

    protected override async Task DoRefreshAsync(CancellationToken ct)
    {
      // The keep-alive runs only from here, when a refresh finds it due.
      await keepAliveScheduler.RunIfScheduled(ct);
    }
  }
}
