/*
 * A row of tiles for a SwimLaneContainer, with an optional title, description and remote-action
 * button, a LazyTileList tied to the root's ScrollView, and an error view whose button calls
 * Reload when loading fails. Data arrives through Set, either from the loaded callback registered
 * in the constructor or from a container passed in directly. Each Set hides the error view, clears
 * the list and recomputes every label and button visibility before filling the list again, so
 * repeated loads don't stack old state.
 */
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Sys;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class Swimlane : DetailContainerScript
    {
        private readonly Label title;
        private readonly Label description;
        private readonly LazyTileList tileList;
        private readonly VisualElement errorView;
        private readonly Button remoteActionButton;

        public Swimlane(VisualElement root, SwimLaneContainer container)
            : this(root)
        {
            InitContainer(container);
        }

        public Swimlane(VisualElement root)
            : base(root)
        {
            RegisterContainerLoaded<SwimLaneContainer>(Set);
            var scrollView = root.Q<ScrollView>();
            errorView = root.AssertQ("ErrorView");
            errorView.SetDisplay(false);
            errorView.AssertQ<Button>().Clicked(Reload);
            title = root.AssertQ<Label>("Title");
            description = root.Q<Label>("Description");
            remoteActionButton = root.AssertQ<Button>("RemoteActionButton");
            tileList = root.AssertQ<LazyTileList>();
            tileList.RelativeRoot = root;
            tileList.ScrollViewToObserve = scrollView;
            
            tileList.ClearData();
            title.SetDisplay(false);
            description.SetDisplay(false);
            remoteActionButton.SetDisplay(false);
            
            // Once attached, the list measures against the parent screen's root element, and the
            // lane's own root is the fallback when there is no screen.
            root.RegisterCallback<AttachToPanelEvent>(_ =>
                tileList.RelativeRoot = ParentScreen?.RootVisualElement ?? root);
        }
        
        public void Set(SwimLaneContainer container)
        {
            errorView.SetDisplay(false);
            // The whole lane is hidden when the container has no children, but the list and labels
            // are still reset below.
            SetDisplay(container.Containers.Count > 0);
            tileList.ClearData();
            tileList.TileSize = container.MetaData.PresentationStyle;
            title.SetTextOrHide(container.MetaData?.Title?.ToUpper());
            description.SetTextOrHide(container.MetaData?.Description);

            // Cast throws InvalidCastException if any child is not an ITileContainer.
            var tileViewModels = container.Containers.Cast<ITileContainer>()
                .ToList()
                .Select(x => x.ViewModel)
                .ToList();
            tileList.SetData(tileViewModels);
            Root.EnableInClassList("reduced-top-margin", container.MetaData.PresentationStyle == TileSizeType.Tiny);
            SetRemoteActionButton(container.MetaData.RemoteControls?.FirstOrDefault(x => x.ActionType == RemoteAppActionType.Button));
        }

        private void SetRemoteActionButton(RemoteAppAction remoteAction)
        {
            // The action button depends on the title: it stays hidden when SetTextOrHide above hid
            // the title, even if a button-type action exists.
            if (remoteAction == null || !title.GetDisplay())
            {
                remoteActionButton.SetDisplay(false);
                return;
            }
            
            remoteActionButton.SetDisplay(true);
            remoteActionButton.AssertQ<Label>().text = remoteAction.ActionTitle.ToUpper();
            var icon = remoteActionButton.AssertQ<RemoteImage>();
            icon.Url = remoteAction.ActionIconUrl;
            icon.SetDisplay(!string.IsNullOrEmpty(remoteAction.ActionIconUrl));
            // Only one icon shows: the remote image when a URL is set, otherwise the deeplink or
            // weblink glyph picked by IsDeeplink; for example, an empty URL with IsDeeplink true
            // shows only IconDeeplink.
            remoteActionButton.AssertQ("IconWeblink").SetDisplay(string.IsNullOrEmpty(remoteAction.ActionIconUrl) && !remoteAction.IsDeeplink);
            remoteActionButton.AssertQ("IconDeeplink").SetDisplay(string.IsNullOrEmpty(remoteAction.ActionIconUrl) && remoteAction.IsDeeplink);
            remoteActionButton.AsyncClicked(remoteAction.Process);
        }

        protected override void SetLoadingError()
        {
            errorView.SetDisplay(true);
        }
    }
}
