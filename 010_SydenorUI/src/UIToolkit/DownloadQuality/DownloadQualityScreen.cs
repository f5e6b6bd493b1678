/*
 * Presents a route's download-quality choices and starts the chosen download through its
 * controller. LoadViews binds the close button, the route tile and the quality box, and subscribes
 * DownloadVideo to the box's selection event. Set must come next: it hands the route to the
 * controller, asks the IoC-resolved video selector for a selection and builds the quality buttons
 * from it. A chosen video is downloaded with that selection's generation; on success the screen
 * closes, and when access is denied a permission dialog appears. Wide layouts also show the route
 * tile.
 */
using Caliburn.Micro;
using System.Linq;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Analytics;
using PeldaRia.Common;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.DownloadQuality
{
    public class DownloadQualityScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private Button closeButton;
        private RouteTile routeTile;
        private DownloadQualityBox downloadQualityBox;
        private VisualElement content;
        private VisualElement spaceBetweenContainers;
        private DownloadQualityScreenController controller;
        private RouteVideoSelection videoSelection;

        public override string AnalyticName => "activity-summary/video-quality-download";

        protected override UitkScreenController CreateController()
        {
            return controller = gameObject.AddComponent<DownloadQualityScreenController>();
        }

        public override void OnEscape()
        {
            Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            
            content = root.AssertQ("ContentContainer");
            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(controller.Close);
            spaceBetweenContainers = root.AssertQ("ContentSpace");
            routeTile = new RouteTile(content.AssertQ("Tile"));
            downloadQualityBox = new DownloadQualityBox(content.AssertQ("DownloadQualityBox"));
            downloadQualityBox.DownloadQualityAction += DownloadVideo;

            root.RegisterCallback<GeometryChangedEvent>(OnGeometryChanged);
        }

        public void Set(RouteDetail route)
        {
            controller.Set(route);
            routeTile.Set(new RouteTileViewModel(route.RouteOverview, false));
            // The tile is for display only here; ignoring picking stops it from taking pointer
            // events.
            routeTile.Root.pickingMode = PickingMode.Ignore; 
            var videoSelector = IoC.Get<IRouteVideoSelector>();
            // Kept in a field because DownloadVideo later passes its Generation to the controller.
            videoSelection = videoSelector.Select(route);
            downloadQualityBox.SetQualitiesButtons(videoSelection);
            ReScan();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = closeButton;
            closeButton.Navigation(navigation).
                Down(downloadQualityBox);
            downloadQualityBox.AutoNestedNavigation(navigation, closeButton);
        }

        private void DownloadVideo(RouteVideoData video)
        {
            // Any other failure, such as too little free space, leaves the screen open and shows
            // no dialog.
            if (controller.DownloadVideo(video, videoSelection.Generation, out var unauthorizedAccess))
            {
                controller.Close();
                return;
            }
            
            if (unauthorizedAccess)
            {
                var permissionDialog = new SimpleUitkDialog
                (
                    I18n.Get("SettingsDownloadsPermissionRequiredDialogTitle"),
                    I18n.Get("SettingsDownloadsPermissionRequiredDialogMessage"),
                    new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default, I18n.General.Get("okButton"))
                );
                ShowDialog(permissionDialog);
            }
        }

        private void OnGeometryChanged(GeometryChangedEvent _)
        {
            // Geometry events can arrive before layout is done, and contentRect is not read until
            // then.
            if (!root.IsLayouted())
            {
                return;
            }

            // The width must be greater than 1280: at exactly 1280 the tile and the spacer are
            // hidden, and at 1281 they are shown.
            routeTile.SetDisplay(root.contentRect.width >1280);
            spaceBetweenContainers.SetDisplay(root.contentRect.width >1280);
        }
    }
}
