/*
 * Builds a tile for a workout collection from a size-specific template. The public constructor
 * clones the template. The private one queries the labels, image and empty-state parts, hides the
 * empty view, and applies the view model if one was passed, because Set is private and nothing
 * else here calls it. Set fills the title, count and image, shows an empty-state panel when the
 * collection has no items, and wires a click that runs the remote action asynchronously.
 */
using System;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Workout.WorkoutCollection.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Common;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class WorkoutCollectionTile : Tile
    {
        private readonly Label titleLabel;
        private readonly Label countLabel;
        private readonly RemoteImage image;

        private readonly VisualElement emptyView;
        private readonly Label emptyViewTitle;
        private readonly Label emptyViewDescription;
        private readonly RemoteImage emptyViewIcon;
        private readonly VisualElement emptyViewLink;

        public WorkoutCollectionTile(TileSizeType sizeType, WorkoutCollectionTileViewModel data = null)
            : this(UitkTileAssets.GetWorkoutCollectionTile(sizeType).CloneTree(), data)
        {
        }

        private WorkoutCollectionTile(VisualElement root, WorkoutCollectionTileViewModel data = null) : base(root)
        {
            titleLabel = Root.AssertQ<Label>("TitleLabel");
            countLabel = Root.AssertQ<Label>("CountLabel");
            image = Root.AssertQ<RemoteImage>("Image");
            emptyView = Root.AssertQ("EmptyView");
            emptyViewTitle = Root.AssertQ<Label>("Title");
            emptyViewDescription = Root.AssertQ<Label>("Description");
            emptyViewIcon = Root.AssertQ<RemoteImage>("Icon");
            emptyViewLink = Root.AssertQ("Link");

            // The empty view starts hidden so that a tile built without data shows no empty state.
            emptyView.SetDisplay(false);

            if (data != null)
            {
                Set(data);
            }
        }

        private void Set(WorkoutCollectionTileViewModel data)
        {
            Analytics = data.Analytics;
            titleLabel.text = data.Name.ToUpper();
            countLabel.text = I18n.Get("CollectionTileViewWorkoutsCountLabel", data.ItemsCount);
            image.Url = data.ImageUrl;

            // A zero or negative count shows the empty panel. It repeats the name, adds the
            // description, and shows the icon only when its URL is non-empty.
            if (data.ItemsCount > 0)
            {
                emptyView.SetDisplay(false);
            }
            else
            {
                emptyView.SetDisplay(true);
                emptyViewTitle.text = data.Name.ToUpper();
                emptyViewDescription.text = data.Description;      
                emptyViewIcon.Url = data.IconUrl;
                emptyViewIcon.SetDisplay(!string.IsNullOrEmpty(data.IconUrl));
                // The link appears only when a click action exists and the platform is not tvOS.
                emptyViewLink.SetDisplay(data.ItemsCount <= 0 && data.OnTileClickAction != null && !Platform.IsTvOs);
            }

            ClickAction = () =>
            {
                // The action is read when the tile is clicked; a null action makes the click do
                // nothing.
                RemoteAppAction onTileClickAction = data.OnTileClickAction;
                if (onTileClickAction is null) return;

                onTileClickAction.Process().AsyncCall();
            };
            Root.DeactivateChildrenPicking();
        }
    }
}
