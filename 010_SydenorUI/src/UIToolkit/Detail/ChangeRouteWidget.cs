/*
 * Shows the route picked for a workout, with either a download button or a downloaded icon, and
 * opens route search so the route can be changed. Set stores the workout and route ID, labels the
 * route and passes the ID to DownloadRouteButton. The button's status events then toggle between
 * the button and the icon. A ControlWorkoutRouteChangedMessage with a positive route ID re-runs
 * Set for the stored workout.
 */
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Route.Messages;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Search;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class ChangeRouteWidget : UitkTemplateScript, IHandle<ControlWorkoutRouteChangedMessage>
    {
        readonly Label routeNameLabel;
        readonly DownloadRouteButton downloadButton;
        readonly UnityEngine.UIElements.Image downloadedIcon;
        string workoutId;

        public int RouteId { get; private set; }

        public ChangeRouteWidget(VisualElement root): base(root)
        {
            routeNameLabel = root.AssertQ<Label>("RouteNameLabel");
            
            downloadButton = new DownloadRouteButton(root.AssertQ<Button>("DownloadButton"), false);
            Button changeRouteButton = root.AssertQ<Button>("ChangeRouteButton");
            downloadedIcon = root.AssertQ<UnityEngine.UIElements.Image>("DownloadedIcon");

            changeRouteButton.Clicked(ChangeRoute);
            downloadButton.DownloadStatusChanged += OnDownloadStatusChanged;
        }

        public void Set(string workoutToSet, int routeToSetId, string routeToSetName)
        {
            workoutId = workoutToSet;
            RouteId = routeToSetId;
            // Falls back to the numeric ID when no route name is given.
            routeNameLabel.text = routeToSetName ?? routeToSetId.ToString();
            
            downloadButton.SetRoute(routeToSetId);
        }

        void ChangeRoute()
        {
            // Clicking before Set has supplied a workout ID does nothing.
            if (workoutId == null) return;
            Screens.Push(new SearchScreenAddress(SearchScreenType.Route, workoutId));
        }
        
        void OnDownloadStatusChanged(RouteVideoDownloadStatus status)
        {
            // Exactly one of the two is visible: the icon once the download is Done, the button in
            // every other state.
            downloadButton.SetDisplay(status != RouteVideoDownloadStatus.Done);
            downloadedIcon.SetDisplay(status == RouteVideoDownloadStatus.Done);
        }

        public void Handle(ControlWorkoutRouteChangedMessage message)
        {
            // Non-positive route IDs are ignored. The stored workout ID is reused, so the message
            // only changes the route.
            if (message.RouteId <= 0) return;

            Set(workoutId, message.RouteId, message.RouteName);
        }
    }
}
