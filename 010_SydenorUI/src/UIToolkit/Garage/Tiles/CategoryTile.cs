/*
 * Fills a category tile: the constructor looks up the icon and label children once, and Set wires
 * the click action and shows the category's selected part. Both icon images use the selected
 * part's promo image URL, the title shows the upper-cased category name and the subtitle shows the
 * selected part's title.
 */
using Sydenor.Backend.Avatar.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage.Tiles
{
    public class CategoryTile : TileClickScript
    {
        public const float TileWidth = 272f;
        
        private readonly RemoteImage blurredIcon;
        private readonly RemoteImage icon;
        private readonly Label categoryTitle;
        private readonly Label categorySubtitle;

        public CategoryTile(VisualElement root) : base(root)
        {
            var iconHolder = root.AssertQ("TileIconTemplate");
            this.blurredIcon = iconHolder.AssertQ<RemoteImage>("BlurredIcon");
            this.icon = iconHolder.AssertQ<RemoteImage>("Icon");
            this.categoryTitle = root.AssertQ<Label>("Title");
            this.categorySubtitle = root.AssertQ<Label>("SelectedPart");
        }
        
        public void Set(System.Action onClick, string categoryName, AvatarPartItem selectedPartInCategory)
        {
            // The base Set registers the click action before the contents are filled.
            this.Set(onClick);
            // The blurred and sharp images share one URL, so both show the same picture.
            this.blurredIcon.Url = selectedPartInCategory.PromoImageUrl;
            this.icon.Url = selectedPartInCategory.PromoImageUrl;
            this.categoryTitle.text = categoryName.ToUpper();
            this.categorySubtitle.text = selectedPartInCategory.Title;
        }
    }
}
