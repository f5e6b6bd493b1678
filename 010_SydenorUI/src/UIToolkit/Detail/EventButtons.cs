/*
 * Fills the action area of an event detail page from an EventButtonsViewModel or its invitation
 * variant. The constructor finds the buttons, wires their clicks to an EventButtonsController and
 * registers the controller's Update to run every second. Set passes new data to the controller and
 * points a compact DownloadRouteButton at the event's route; that button's status events swap it
 * for a downloaded marker. ButtonUpdate takes an EventDetailState and decides which of the main,
 * watch, late-watch, invitation and start-list controls show, and what the main button displays.
 * The view starts in the Ended state, with the main, watch and invitation controls hidden.
 */
using System;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Event.Invitation.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Translation;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class EventButtons : DetailContainerScript
    {
        /// <summary>
        /// Icons for the main button, loaded once from Resources and picked per state in
        /// ButtonUpdate.
        /// </summary>
        private readonly VectorImage spriteRegister, spriteUnregister, spriteEnterLobby, spriteStartEvent;
        
        private readonly Button mainButton;
        private readonly Button lateWatchButton;
        private readonly Button watchButton;
        private readonly VisualElement invitation;
        private readonly Label invitationLabel;
        private readonly Button invitationAcceptButton;
        private readonly Button invitationRejectButton;
        
        private readonly DownloadRouteButton downloadButton;
        private readonly VisualElement downloadedInfo;
        private readonly Button startListButton;

        private readonly RemoteImage routeImage;
        private readonly Button routeNameButton;

        /// <summary>
        /// Receives this view in its constructor. ButtonUpdate reads its WatchButtonEnabled and
        /// StartListButtonEnabled flags.
        /// </summary>
        private readonly EventButtonsController controller;

        /// <summary>
        /// Null until the first Set. The Invited branch of ButtonUpdate reads it and expects an
        /// EventInvitationButtonsViewModel so that it can get FromUserName.
        /// </summary>
        private EventButtonsViewModel data;

        /// <summary>
        /// Both container constructors run the root constructor first, so every element and handler
        /// exists before InitContainer hands over the data.
        /// </summary>
        public EventButtons(VisualElement root, DetailPageButtonsContainer<EventButtonsViewModel> container) : this(root) {
            InitContainer(container);
        }
        
        public EventButtons(VisualElement root, DetailPageButtonsContainer<EventInvitationButtonsViewModel> container) : this(root) {
            InitContainer(container);
        }

        public EventButtons(VisualElement root) : base(root)
        {
            // Load sprites
            spriteRegister = UnityEngine.Resources.Load<VectorImage>("Images/Vector/icon-user-plus");
            spriteUnregister = UnityEngine.Resources.Load<VectorImage>("Images/Vector/icon-user-minus");
            spriteEnterLobby = UnityEngine.Resources.Load<VectorImage>("Images/Vector/icon-bicycle-standby");
            spriteStartEvent = UnityEngine.Resources.Load<VectorImage>("Images/Vector/icon-ride-default");

            controller = new EventButtonsController(this);
            
            // Whichever container type loads, it feeds into the same Set path.
            this.RegisterContainerLoaded<DetailPageButtonsContainer<EventButtonsViewModel>>(Set);
            this.RegisterContainerLoaded<DetailPageButtonsContainer<EventInvitationButtonsViewModel>>(Set);

            mainButton = root.AssertQ<Button>("Main");
            lateWatchButton = root.AssertQ<Button>("LateWatch");
            watchButton = root.AssertQ<Button>("Watch");
            invitation = root.AssertQ("Invitation");
            invitationLabel = invitation.AssertQ<Label>("InvitationLabel");
            invitationAcceptButton = invitation.AssertQ<Button>("Accept");
            invitationRejectButton = invitation.AssertQ<Button>("Reject");

            // compact: true keeps the label hidden, so this button shows only icons.
            downloadButton = new DownloadRouteButton(root.AssertQ<Button>("Download"), compact: true);
            downloadedInfo = root.AssertQ("DownloadedInfo");
            startListButton = root.AssertQ<Button>("StartList");

            var route = root.AssertQ("Route");
            routeImage = route.AssertQ<RemoteImage>("RouteImage");
            routeNameButton = route.AssertQ<Button>("RouteNameButton");
            
            // The analytics name is passed as a lambda, so it follows controller.CurrentState at
            // the time it is called rather than at wiring time.
            mainButton.AsyncClicked(controller.MainAction, () => "event_" + controller.CurrentState.ToAnalyticValue());
            watchButton.AsyncClicked(controller.Watch, "watchbutton");
            // Both watch buttons share one controller action and one analytics name.
            lateWatchButton.AsyncClicked(controller.Watch, "watchbutton");
            invitationAcceptButton.AsyncClicked(controller.AcceptInvitation, "acceptinvitationbutton");
            invitationRejectButton.AsyncClicked(controller.RejectInvitation, "rejectinvitationbutton");
            startListButton.Clicked(controller.ShowStartList, "startlistbutton");
            
            // Fires only when the polled status changes. A finished download hides the button and
            // shows the downloaded marker in its place.
            downloadButton.DownloadStatusChanged += (RouteVideoDownloadStatus status) =>
            {
                var childrenDownloaded = status == RouteVideoDownloadStatus.Done;

                downloadedInfo.SetDisplay(childrenDownloaded);
                this.downloadButton.SetDisplay(!childrenDownloaded);
            };
            
            RegisterUpdateFunc(controller.Update, TimeSpan.FromSeconds(1));

			// The Ended branch reads no view model, so it can run here before any Set.
			ButtonUpdate(EventButtonsController.EventDetailState.Ended);
        }

        public void Set(DetailPageButtonsContainer<EventButtonsViewModel> container) => Set(container.Data);

        public void Set(DetailPageButtonsContainer<EventInvitationButtonsViewModel> container) => Set(container.Data);
        
        public void Set(EventButtonsViewModel viewModel)
        {
            this.data = viewModel;
            controller.SetData(data);
            
            // SetRoute polls once at once, but the status event fires only on a change, for
            // example when the new route has the same status as the old one. For that reason the
            // display is also synced directly below.
            downloadButton.SetRoute(data.Route.Id);
            
            var childrenDownloaded = downloadButton.IsDownloaded;
            downloadedInfo.SetDisplay(childrenDownloaded);
            this.downloadButton.SetDisplay(!childrenDownloaded);

            routeImage.SetImageSource(data.Route.Thumbnail);
            routeNameButton.text = data.Route.Name;
            routeNameButton.Clicked(RouteNameClicked);
        }
        
        /// <summary>
        /// Each branch sets the display of the main button, the invitation panel, the watch button
        /// and the late-watch button's parent. The late-watch button is shown or hidden through
        /// that parent element.
        /// </summary>
        public void ButtonUpdate(EventButtonsController.EventDetailState buttonState)
        {
            if (buttonState == EventButtonsController.EventDetailState.Ended) {
                mainButton.SetDisplay(false);
                invitation.SetDisplay(false);
                lateWatchButton.parent.SetDisplay(false);
                watchButton.SetDisplay(false);
            } else if (buttonState == EventButtonsController.EventDetailState.Invited) {
                mainButton.SetDisplay(false);
                lateWatchButton.parent.SetDisplay(false);
                watchButton.SetDisplay(false);
                invitation.SetDisplay(true);
                // Picks the race or group ride text by casting data.Type to EventType, and fills
                // in the inviter's name.
                invitationLabel.text = I18n.Get(((EventType)data.Type == EventType.Race ? "EventInvitationDetailButtonsRaceInfoText" : "EventInvitationDetailButtonsGroupRideInfoText"), (data as EventInvitationButtonsViewModel).FromUserName);
            } else if (buttonState == EventButtonsController.EventDetailState.CannotJoin) {
                mainButton.SetDisplay(false);
                invitation.SetDisplay(false);
                watchButton.SetDisplay(false);
                // Only the late-watch container may show, as WatchButtonEnabled decides. The early
                // return leaves the start-list button as it was.
                lateWatchButton.parent.SetDisplay(controller.WatchButtonEnabled);
                return;
            }
            else 
            {
                invitation.SetDisplay(false);
                lateWatchButton.parent.SetDisplay(false);
                
                mainButton.SetDisplay(true);
                watchButton.SetDisplay(controller.WatchButtonEnabled);
                
                // Joined gets the default style and every other state gets the highlight style;
                // for example, Joinable shows a highlighted register button.
                mainButton.EnableInClassList("highlight", (buttonState != EventButtonsController.EventDetailState.Joined));
                mainButton.EnableInClassList("default", buttonState == EventButtonsController.EventDetailState.Joined);

                // States without an arm get no icon and an empty label.
                mainButton.iconImage = Background.FromVectorImage(buttonState switch {
					EventButtonsController.EventDetailState.Joinable => spriteRegister,
					EventButtonsController.EventDetailState.Joined => spriteUnregister,
					EventButtonsController.EventDetailState.EnterLobby => spriteEnterLobby,
			        EventButtonsController.EventDetailState.EnterEvent => spriteStartEvent,
					_ => null,
				});
                mainButton.text = (buttonState switch
                {
                    EventButtonsController.EventDetailState.Joinable => I18n.Get("EventDetailButtonsRegisterButton"),
                    EventButtonsController.EventDetailState.Joined => I18n.Get("EventDetailButtonsUnregisterButton"),
                    EventButtonsController.EventDetailState.EnterLobby => I18n.Get("EventDetailButtonsEnterLobbyButton"),
                    EventButtonsController.EventDetailState.EnterEvent => I18n.Get("EventDetailButtonsEnterButton"),
                    _ => string.Empty
                }).ToUpper();
                
                watchButton.SetDisplay(controller.WatchButtonEnabled);
            }
            
	        // Reached by every branch except CannotJoin.
	        startListButton.SetDisplay(controller.StartListButtonEnabled);
        }
        
        private void RouteNameClicked()
        {
            // Nothing happens when the route has no click action. Otherwise the processed action
            // is run through AsyncCall and is not awaited in this method.
            data.Route.OnClickAction?.Process().AsyncCall();
        }
    }
}
