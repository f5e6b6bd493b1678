/*
 * Builds one content preview card from a cloned template. It fills in the title, the background
 * and icon images and a row of tag chips from the item data, and it makes the explore button run
 * the item's navigate action.
 */
using Sydenor.Backend.Social.Model;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Social
{
    public class ContentPreviewItem : UitkTemplateScript
    {
        private readonly RemoteImage teaserBackground;
        private readonly RemoteImage teaserIcon;
        private readonly Label teaserTitle;
        private readonly Button exploreButton;
        private readonly VisualTreeAsset tagAsset;
        protected readonly VisualElement tags;
        
        /// <summary>
        /// Callers get the explore button as the element to focus for this card.
        /// </summary>
        public VisualElement Focusable => exploreButton;

        public ContentPreviewItem(VisualElement root, ContentPreviewItemData itemData) : base(root)
        {
            teaserBackground = root.AssertQ<RemoteImage>("TeaserBackground");
            teaserIcon = root.AssertQ<RemoteImage>("TeaserIcon");
            teaserTitle = root.AssertQ<Label>("TeaserTitle");
            exploreButton = root.AssertQ<Button>("ExploreButton");
            tags = root.AssertQ("TagList");

            // The sample Tag inside TagList is the template for every chip, so it must be read
            // before Clear removes it; after Clear only the item's own tags remain.
            tagAsset = tags.AssertQ("Tag").GetTemplate();
            
            tags.Clear();

            teaserTitle.text = itemData.Title;
            // With no thumbnail but an icon, the icon doubles as a blurred background; otherwise
            // the thumbnail URL is used as is, even when it is null.
            if (itemData.ThumbnailUrl == null && itemData.IconUrl != null)
            {
                teaserBackground.Url = itemData.IconUrl;
                teaserBackground.Blurred = true;
            }
            else
            {
                teaserBackground.Url = itemData.ThumbnailUrl;
            }
            
            if (itemData.Tags != null)
            {
                foreach (var tag in itemData.Tags)
                {
                    tags.Add(new Tag(tagAsset.CloneTree(), tag.Name, tag.BackgroundColor, tag.TextColor).Root);
                }
            }

            teaserIcon.Url = itemData.IconUrl;
            // CircleIcon only adds the "circle" class to the icon element.
            if (itemData.CircleIcon)
            {
                teaserIcon.AddToClassList("circle");
            }
            
            //actions
            exploreButton.Clicked(() => itemData.NavigateAction.Process().AsyncCall(), "explore-content-preview");
        }
    }
}
