/*
 * Renders a tile whose colors, texts and image URLs all come from the view model. The constructors
 * clone a size-specific template or take a ready root, look up the named children once, and apply
 * data only when it is given. Set can be called again to repaint the tile, overwriting each value
 * and rewiring the click.
 */
using System;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class CustomTile : Tile
    {
        private readonly VisualElement backgroundHighlight;
        private readonly Label titleLabel;
        private readonly RemoteImage icon;
        private readonly VisualElement description;
        private readonly Label descriptionLabel;
        private readonly RemoteImage descriptionIcon;
        private readonly RemoteImage topIcon;

        /// <summary>
        /// Both constructors end up in the root constructor, so the element lookups and the
        /// optional Set run the same way on either path.
        /// </summary>
        public CustomTile(TileSizeType sizeType, CustomTileViewModel data = null) : this(UitkTileAssets.GetCustomTile(sizeType).CloneTree(), data)
        {
        }
        
        public CustomTile(VisualElement root, CustomTileViewModel data = null) : base(root)
        {
            backgroundHighlight = Root.AssertQ("BackgroundHighlight");
            titleLabel = Root.AssertQ<Label>("TitleLabel");
            icon = Root.AssertQ<RemoteImage>("TitleIcon");
            description = Root.AssertQ("Description");
            descriptionLabel = Root.AssertQ<Label>("Label");
            descriptionIcon = Root.AssertQ<RemoteImage>("Icon");
            topIcon = Root.AssertQ<RemoteImage>("TopIcon");

            if (data != null)
            {
                Set(data);
            }
        }
        
        public void Set(CustomTileViewModel data)
        {
            Analytics = data.Analytics;
            
            background.EnableInClassList("bright", data.BackgroundBright);
            
            backgroundHighlight.style.unityBackgroundImageTintColor = data.BackgroundHighlightColor;
            
            // ToUpper is called on TitleText, so Set needs a non-null title.
            titleLabel.text = data.TitleText.ToUpper();
            titleLabel.style.color = data.TitleColor;
            
            icon.Url = data.TitleIconUrl;

            descriptionLabel.text = data.DescriptionText;
            descriptionLabel.style.color = data.DescriptionColor;
            descriptionLabel.SetDisplay(!string.IsNullOrEmpty(data.DescriptionText));

            descriptionIcon.Url = data.DescriptionIconUrl;
            descriptionIcon.SetDisplay(!string.IsNullOrEmpty(data.DescriptionIconUrl));
            
            description.style.backgroundColor = data.DescriptionBackgroundColor;
            // The box shows if either part shows. Empty text with an icon URL still shows it with
            // only the icon, while both empty hides it.
            description.SetDisplay(descriptionLabel.GetDisplay() || descriptionIcon.GetDisplay());

            topIcon.Url = data.TopIconUrl;

            // Each Set replaces the click handler, which captures this data; a null RemoteAction
            // makes the click do nothing.
            ClickAction = () =>
            {
                data.RemoteAction?.Process().AsyncCall();
            };
            
            Root.DeactivateChildrenPicking();
        }
    }
}
