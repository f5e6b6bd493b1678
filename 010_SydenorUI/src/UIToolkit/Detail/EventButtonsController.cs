/*
 * Drives the main, watch and start-list buttons of an event detail view and runs the registration
 * flows behind them. SetData stores the view model, starts the route video check in the background
 * and calls Update. Update maps the event status and registration flags to an EventDetailState and
 * passes it to the view. MainAction picks register, unregister or enter from that state, then
 * calls Update again. Entering and accepting an invitation both go through RegisterAsync, which
 * asks for a password when needed, calls the event manager and turns failures into toasts,
 * returning false so later steps are skipped.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client.Model.Exceptions;
using Cysharp.Text;
using Sydenor.Backend.Event;
using Sydenor.Backend.Event.Invitation.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Http.Exceptions;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils.Training;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Event.StartList;
using Sydenor.UI.Route.Content.ControlComponents;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;
using Action = System.Action;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class EventButtonsController
    {
        /// <summary>
        /// Logger created on first use and cached in the log field.
        /// </summary>
        protected NLog.ILogger Log => log ?? (log = SydenorLogger.GetLogger(this));

        public enum EventDetailState
        {
            Invited,
            Joinable,
            Joined,
            EnterLobby,
            EnterEvent,
            CannotJoin,
            Ended,
        }

        public EventDetailState CurrentState { get; private set; }
        public bool WatchButtonEnabled { get; private set; }
        public bool StartListButtonEnabled { get; private set; }

        private NLog.ILogger log;

        /// <summary>
        /// Error codes compared with the Code of API errors; "400" is checked in both registration
        /// and unregistration, "401" only in registration.
        /// </summary>
        private const string EventRegistrationsClosedErrorCode = "400";
        private const string OnlineRaceProtectedByPasswordErrorCode = "401";

        protected IEventManager eventManager;
        private readonly EventButtons view;
        private EventButtonsViewModel data;
        private EventInvitationButtonsViewModel invitationData;
        private readonly TrainingCheckVideoControlComponent checkVideoComponent;

        public EventButtonsController(EventButtons view)
        {
            this.view = view;
            this.eventManager = Caliburn.Micro.IoC.Get<IEventManager>();
            checkVideoComponent = new TrainingCheckVideoControlComponent();
        }

        public void SetData(EventButtonsViewModel data)
        {
            this.data = data;
            // A view model of the invitation subtype also fills invitationData, which makes Update
            // report Invited whatever the event status is.
            if (data is EventInvitationButtonsViewModel invitationData)
                this.invitationData = invitationData;

            // The video check for the route runs in the background without being awaited; Watch
            // and EnterAsync later await their own compatibility checks on the same component.
            checkVideoComponent.SetRoute(data.Route.Id, data.Route.AvailableVideoGenerations).AsyncCall();
            Update();
        }

        public void Update()
        {
            if (data == null)
                return;

            // An invitation wins over status. Active and WarmUp need IsEnterable plus either
            // registration or registrability: WarmUp, enterable, not registered but registrable
            // gives EnterLobby, while Upcoming, not registered and not registrable gives
            // CannotJoin. A status that matches none of these branches leaves CurrentState
            // unchanged.
            if (invitationData != null)
                CurrentState = EventDetailState.Invited;
            else if (data.Status == EventStatus.Finished)
                CurrentState = EventDetailState.Ended;
            else if (data.Status == EventStatus.Active)
                CurrentState = data.IsEnterable
                    ? (data.IsRegistered || data.IsRegistrable ? EventDetailState.EnterEvent : EventDetailState.CannotJoin)
                    : EventDetailState.CannotJoin;
            else if (data.Status == EventStatus.WarmUp)
                CurrentState = data.IsEnterable
                    ? (data.IsRegistered || data.IsRegistrable ? EventDetailState.EnterLobby : EventDetailState.CannotJoin)
                    : EventDetailState.CannotJoin;
            else if (data.Status == EventStatus.Upcoming)
                CurrentState = data.IsRegistered ? EventDetailState.Joined : data.IsRegistrable ? EventDetailState.Joinable : EventDetailState.CannotJoin;

            // Watching needs at least one registered rider and a running event: RegisteredCount 3
            // with Active enables it, while the same count with Upcoming does not. The start list
            // is offered for any unfinished event that has registrations.
            WatchButtonEnabled = data.RegisteredCount > 0 && (data.Status == EventStatus.WarmUp || data.Status == EventStatus.Active);
            StartListButtonEnabled = data.RegisteredCount > 0 && data.Status != EventStatus.Finished;

            view.ButtonUpdate(CurrentState);
        }

        public async Task MainAction()
        {
            if (data == null)
                return;
            // Invited, CannotJoin and Ended have no main action; in those states only a warning is
            // logged.
            switch (CurrentState)
            {
                case EventDetailState.Joinable:
                    await RegisterAsync();
                    break;
                case EventDetailState.Joined:
                    await Unregister();
                    break;
                case EventDetailState.EnterLobby:
                case EventDetailState.EnterEvent:
                    await EnterAsync();
                    break;
                default:
                    Log.Warn("Main event button shouldn't be visible in this state: {CurrentState}.", CurrentState);
                    break;
            }

            // Re-derives the state from the stored view model so the view reflects it after the
            // action.
            Update();
        }

        public async Task Watch()
        {
            if (data == null)
                return;

            // Stops before dispatching the watch-mode training if the compatibility check returns
            // false.
            if (!await checkVideoComponent.CheckVideoCompatibility(true))
                return;

            UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(new TrainingPrepareSettingsData
            {
                EventSessionId = data.EventId,
                RouteId = data.Route.Id,
                WatchMode = true
            }, null));
        }

        public void ShowStartList()
        {
            if (data == null)
                return;

            var screen = UIScreen.CreateScreen<StartListScreenBase, StartListScreenDesktop, StartListScreenMobile, StartListScreenDesktop>();
            screen.Controller.EventData =
                new StartListScreenController.StartListEventData { Type = data.Type, Id = data.EventId, LeaderFirebaseUid = data.GroupRideLeaderFirebaseUid };
            Screens.Push(screen);
        }

        private async Task EnterAsync(string invitationId = null)
        {
            // Registration comes first. For a user who is already registered, RegisterAsync
            // returns true at once, so entering goes straight to the video check and the training
            // start.
            if (!await RegisterAsync(invitationId))
                return;

            if (!await checkVideoComponent.CheckVideoCompatibility(false))
                return;

            var args = TrainingPrepareSettingsData.CreateEvent(data.EventId, data.Route.Id);
            UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(args, null));
        }

        public async Task AcceptInvitation()
        {
            if (invitationData == null)
            {
                Log.Error("No invitation to accept, buttons shouldn't be even visible.");
                return;
            }

            // Registers with the invitation id; if this fails, the invitation screen stays open.
            if (!await RegisterAsync(invitationData.InvitationId))
                return;

            // Closes the open event detail screen, then opens the event's detail by session id
            // through the deeplink resolver without awaiting it.
            var screen = Screens.GetScreen(x => x is DetailContentScreen { Address.ScreenType: Backend.ContentProvider.ScreenType.EventDetailScreen });
            Screens.Remove(screen, true);
            AddressRedirectionDeeplinkResolver.GoToEventDetail(invitationData.SessionId).AsyncCall();
        }

        public async Task RejectInvitation()
        {
            if (invitationData == null)
            {
                Log.Error("No invitation to reject, buttons shouldn't be even visible.");
                return;
            }

            // The default token means the call is never cancelled. An exception here reaches the
            // caller and skips closing the screen.
            await eventManager.RejectInvitationAsync(invitationData.InvitationId, default);

            var screen = Screens.GetScreen(x => x is DetailContentScreen { Address.ScreenType: Backend.ContentProvider.ScreenType.EventDetailScreen });
            Screens.Remove(screen, true);
        }

        private async Task<bool> RegisterAsync(string invitationId = null)
        {
            if (data.IsRegistered)
                return true;


            try
            {
                string password = null;
                // A password-secured event shows the dialog and waits for its lifetime result. Any
                // result that is not a string, null included, ends the flow with false before any
                // API call.
                if (data.IsPasswordSecured)
                {
                    var passwordDialog = new PasswordDialog();
                    Screens.ShowUitkDialog(passwordDialog);
                    if (await passwordDialog.Lifetime.Task is not string passwordEntered)
                        return false;
                    password = passwordEntered;
                }

                // The registration call is cancelled after 60 seconds; that cancellation is caught
                // by the OperationCanceledException handler, which returns false.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
                await eventManager.RegisterAsync(data.EventId, password, invitationId, cts.Token);

                // After the await, the view may have left its panel. Returning false then keeps
                // callers from starting training or navigating, even though the registration call
                // completed.
                if (view.Root.panel == null)
                    return false;
                
                return true;
            }
            catch (OperationCanceledException)
            {
                Log.Warn("Event registration cancelled by user.");
                return false;
            }
            catch (BffApiErrorException api)
            {
                // Each known code gets its own toast and log entry, and any other API error gets a
                // generic join message. Every error path returns false.
                if (api.Error?.Code == OnlineRaceProtectedByPasswordErrorCode)
                {
                    new Toast(I18n.Get(nameof(Translation.EventPasswordWrongErrorMessage)), ToastStyle.Error).Show();
                    Log.Warn($"Event registration API error {api.Error?.Code}: Wrong password entered.");
                }
                else if (api.Error?.Code == EventRegistrationsClosedErrorCode)
                {
                    new Toast(I18n.Get(nameof(Translation.EventTooLateToJoinErrorMessage)), ToastStyle.Error).Show();
                    Log.Warn($"Event registration API error {api.Error?.Code}: Too late to join the event.");
                }
                else
                {
                    new Toast(I18n.Get(nameof(Translation.EventJoinApiErrorMessage)), ToastStyle.Error).Show();
                    Log.Warn(api, "Event registration API error: " + api.Error?.Code);
                }

                return false;
            }
            catch (Exception e)
            {
                new Toast(I18n.Get(nameof(Translation.EventJoinErrorMessage)), ToastStyle.Error).Show();
                Log.Warn(e, "Event registration error: " + e.Message);
                return false;
            }
        }

        private async Task Unregister()
        {
            try
            {
                // Unlike registration, unregistration has no timeout and no password dialog.
                // Errors are reported by toast and swallowed, so MainAction still calls Update
                // afterwards.
                await eventManager.UnregisterAsync(data.EventId, CancellationToken.None);
            }
            catch (ApiGatewayValidationException ape)
            {
                if (ape.Error.Code == EventRegistrationsClosedErrorCode)
                {
                    new Toast(I18n.Get(nameof(Translation.EventRegistrationClosedErrorMessage)), ToastStyle.Warning).Show();
                    Log.Warn($"Event unregistration API error {ape.Error.Code}: Registration closed.");
                }
                else
                {
                    new Toast(I18n.Get(nameof(Translation.EventErrorMessage)), ToastStyle.Error).Show();
                    Log.Warn(ape, "Event unregistration API error: " + ape.Error.Code);
                }
            }
            catch (Exception e)
            {
                new Toast(I18n.Get(nameof(Translation.EventErrorMessage)), ToastStyle.Error).Show();
                Log.Warn(e, "Event unregistration error: " + e.Message);
            }
        }
    }
}
