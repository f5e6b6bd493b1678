/*
 * Shows a "show more" tile with no background image: an icon with an uppercase localized label
 * under it, centered as a group. Set stores the container and makes a click push the container's
 * target address.
 */
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.Utils.Units;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Common.Tiles
{
    public class MoreTileView : BaseTileView, ISettableTile<ShowMoreTileContainer>
    {
        protected global::PeldaRia.UI.UIImage icon;
        protected global::PeldaRia.UI.UILabel label;

        protected override bool ShowBackground => false;

        public new ShowMoreTileContainer Data
        {
            get => base.Data as ShowMoreTileContainer;
            set => base.Data = value;
        }

        private const float IconSize = 48;
        private const float TextIconSpacing = 24;

        protected override void Initialize()
        {
            base.Initialize();

            // Set after base.Initialize, because LayoutBackground applies this colour on every
            // layout pass.
            DefaultBackgroundColor = Colors.Design3.Background.Subtle;

            icon = Create<global::PeldaRia.UI.UIImage>(transform, "icon");
            icon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-show_more");
            icon.Size = new Vector2(IconSize, IconSize);

            label = LabelFactory.Design3.Create(transform, "label",
                LabelStyles.Text22ExtraBold.With(null, null, FontStyles.UpperCase),
                Colors.Design3.Text.Default);
            label.Alignment = TextAnchor.MiddleCenter;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            icon.CenterX = Width / 2f;
            icon.Top = 0;

            // The label may use the tile width minus the icon size.
            label.TrimSize(Width - IconSize);
            label.CenterX = Width / 2f;
            label.Top = icon.Bottom + TextIconSpacing;

            // center group vertically
            var deltaTop = (Height - label.Bottom) / 2f;
            // The group is first stacked from the top and then shifted by half the spare height.
            // Example: Height 300 with label.Bottom 120 gives deltaTop 90.
            icon.Top += deltaTop;
            label.Top += deltaTop;
        }

        public void Set(ShowMoreTileContainer dataContainer, UnitSystem unitSystem)
        {
            // A container without Data is ignored, and the previous Data, click action and label
            // stay as they were.
            if (dataContainer.Data == null)
                return;

            Data = dataContainer;
            SetDetailPageAddress(dataContainer.Data.TargetAddress);

            label.Text = I18n.Get("MoreTileViewShowMoreLabel");
        }
    }
}
