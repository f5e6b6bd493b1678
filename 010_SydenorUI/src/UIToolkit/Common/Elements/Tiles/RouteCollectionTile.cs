/*
 * Shows a route collection as a tile with its upper-cased name, a localized item count and a
 * thumbnail. It also holds an empty-state panel with a title, description, optional icon and link,
 * and that panel is displayed only when the collection has no items. The constructor finds the
 * named elements, hides the empty view and fills the tile when data is given. Set can run again
 * later to refill the tile. A click runs the view model's click action, unless SetClickAction
 * later replaces it with a jump to the collection detail screen for a workout selection.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.RouteCollection.Model;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.ScreenSystem;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Common;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

#nullable enable
namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class RouteCollectionTile : Tile
    {
        private readonly Label title;
        private readonly Label count;
        private readonly RemoteImage image;
        private readonly VisualElement emptyView;
        private readonly Label emptyViewTitle;
        private readonly Label emptyViewDescription;
        private readonly RemoteImage emptyViewIcon;
        private readonly VisualElement emptyViewLink;

        public RouteCollectionTile(RouteCollectionTileViewModel? data = null)
            : this(UitkTileAssets.GetRouteCollectionTile().CloneTree(), data)
        {
        }

        public RouteCollectionTile(VisualElement root, RouteCollectionTileViewModel? data = null) : base(root)
        {
            title = root.AssertQ<Label>("TitleLabel");
            count = root.AssertQ<Label>("CountLabel");
            image = root.AssertQ<RemoteImage>("Image");
            emptyView = root.AssertQ("EmptyView");
            emptyViewTitle = root.AssertQ<Label>("Title");
            emptyViewDescription = root.AssertQ<Label>("Description");
            emptyViewIcon = root.AssertQ<RemoteImage>("Icon");
            emptyViewLink = root.AssertQ("Link");
            // The panel stays hidden until Set sees a collection with zero items, so a tile built
            // without data never shows the empty state.
            emptyView.SetDisplay(false);

            if (data != null)
            {
                Set(data);
            }
        }

        public void Set(RouteCollectionTileViewModel data)
        {
            Analytics = data.Analytics;

            title.text = data.Name.ToUpper();
            count.text = I18n.Get("CollectionTileViewCountLabel", data.ItemsCount);
            image.Url = data.Thumbnail;

            // An ItemsCount of 0 or below selects the empty view. For example, 0 items shows the
            // panel with the collection name repeated as its title.
            if (data.ItemsCount > 0)
            {
                emptyView.SetDisplay(false);
            }
            else
            {
                emptyView.SetDisplay(true);
                emptyViewTitle.text = data.Name.ToUpper();
                emptyViewDescription.text = data.Description;
                // A null or empty IconUrl hides the icon. The icon is also reset, because Set may
                // run more than once on the same tile.
                if (!string.IsNullOrEmpty(data.IconUrl))
                {
                    emptyViewIcon.SetImageSource(data.IconUrl);
                    emptyViewIcon.SetDisplay(true);
                }
                else
                {
                    emptyViewIcon.ResetToDefault();
                    emptyViewIcon.SetDisplay(false);
                }
                // The link is shown only when the view model has a click action and the app is not
                // running on tvOS.
                emptyViewLink.SetDisplay(
                    data.ItemsCount <= 0 && data.OnTileClickAction != null && !Platform.IsTvOs);
            }

            // The lambda captures data, so it uses data's click action as it is at click time. A
            // null action makes the click do nothing.
            ClickAction = () => { data.OnTileClickAction?.Process().AsyncCall(); };
            Root.DeactivateChildrenPicking();
        }

        /// <summary>
        /// For picking a route for a workout: the collection opens with the selection id, so the
        /// route picked in it goes to that workout.
        /// </summary>
        public void SetClickAction(RouteCollectionTileViewModel data, string workoutSelectionId)
        {
            // This replaces only ClickAction. Call it after Set, because Set assigns ClickAction
            // again.
            ClickAction = () => Screens.Push(new CollectionDetailScreenAddress(data.Slug, "Route", null, workoutSelectionId));
        }
    }
}
