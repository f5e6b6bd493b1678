/*
 * Shows a promo tile: a remote full-tile background, a title, a wrapped description, and an
 * optional link label with an icon. Set stores the container, fills the labels, and makes a click
 * run the remote action asynchronously. Layout stacks the description and the link below the
 * title, or below Inset when there is no title label. LayoutBackground is overridden so that only
 * the promo background is sized; the background is stretched to fill the tile.
 */
using Sydenor.Backend.Content.Container;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Sys;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils.Units;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Common.Tiles
{
    public class PromoTileView : AdvancedTileView, ISettableTile<PromoTileContainer>
    {
        private UICachedRawImageView background;
        private global::PeldaRia.UI.UILabel description;
        protected global::PeldaRia.UI.UILabel linkText;
        private global::PeldaRia.UI.UIImage linkIcon;

        public new PromoTileContainer Data
        {
            get => base.Data as PromoTileContainer;
            private set => base.Data = value;
        }

        private const float Inset = 48f;
        private const float VerticalSpacing = 18;
        private const float LinkIconSpacing = 8;

        public void Set(PromoTileContainer dataContainer, UnitSystem unitSystem)
        {
            // Data is replaced before the null check, so a container without a view model still
            // replaces the old one, while the labels and click action stay as they were.
            Data = dataContainer;

            var vm = Data?.Data;
            if (vm == null)
                return;

            SetTitle(vm.Title);

            // The closure captures this view model, so clicks keep using it until Set runs again;
            // a null RemoteAction makes the click do nothing.
            OnButtonClick = () =>
            {
                var action = vm.RemoteAction;
                action?.Process().AsyncCall();
            };

            this.description.Text = vm.Description;

            var linkTextLabel = vm.RemoteAction?.ActionTitle;
            // A missing or whitespace action title becomes empty, which hides both the link text
            // and its icon.
            linkText.Text = string.IsNullOrWhiteSpace(linkTextLabel) ? string.Empty : linkTextLabel.ToUpperInvariant();
            linkText.Active = !string.IsNullOrWhiteSpace(linkText.Text);
            if (linkIcon != null)
                linkIcon.Active = linkText.Active;
            
            // An empty URL keeps whatever background image was loaded before.
            if (!string.IsNullOrWhiteSpace(vm.BackgroundImageUrl))
                background.Url = vm.BackgroundImageUrl;

            NeedsLayoutChildren = true;
        }

        protected override void Initialize()
        {
            base.Initialize();

            background = Create<UICachedRawImageView>(transform, "background");
            // Moving it to the first sibling places it behind every child created earlier,
            // including the base tile's own layers.
            background.SetAsFirstSibling();

            description = LabelFactory.Design3.Create(transform, "description", LabelStyles.Text20Bold, Colors.Design3.Text.Muted);
            description.EnableWordWrapping = true;
            
            linkText = LabelFactory.Design3.Create(transform, "linkText", LabelStyles.Buttons.TextLinkBold, Colors.Design3.Link.Rest, string.Empty);
            
            linkIcon = Create<UIImage>(transform, "linkIcon");
            linkIcon.Size = new Vector2(32, 32);
            linkIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-new-window");
            linkIcon.Color = Colors.Design3.Link.Rest;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The text starts VerticalSpacing below the title label, or below Inset when there is
            // no title label.
            var textTop = (titleLabel != null ? titleLabel.Bottom : Inset) + VerticalSpacing;

            description.Left = Inset;
            description.Top = textTop;
            description.TrimSize(Width - (2 * Inset));

            if ((linkText != null) && linkText.Active)
            {
                linkText.TrimSize();
                // The link goes one spacing below the description; TrimSize has already set the
                // description height for the available width.
                linkText.Top = textTop + description.Height + VerticalSpacing;
                linkText.Left = Inset;

                if ((linkIcon != null) && linkIcon.Active)
                {
                    linkIcon.CenterY = linkText.CenterY;
                    linkIcon.Left = linkText.Right + LinkIconSpacing;
                }
            }
        }

        /// <summary>
        /// Does not call the inherited LayoutBackground; it only fills the tile with the promo
        /// background.
        /// </summary>
        protected override void LayoutBackground()
        {
            background.Position = Vector2.zero;
            background.Size = Size;
        }
    }
}
