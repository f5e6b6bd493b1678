using Sydenor.Backend.Content.Container;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Tiles.Widgets
{
    /// <summary>
    /// Shows either a sprite or an image loaded from a URL, in a square that fits the shorter side.
    /// </summary>
    public class CollectionIcon : UIRect
    {
        private UIImage icon;
        // Used for when icon is loaded via url
        private UICachedRawImageView iconSpecific;

        public Color Color
        {
            get => icon.Color;
            set
            {
                icon.Color = value;
                iconSpecific.Color = value;
            }
        }

        public void SetIcon(Sprite sprite)
        {
            // A null sprite is ignored, so whatever icon is currently shown stays.
            if(sprite is null)
                return;

            iconSpecific.Url = null; // clear called first to start downloading the new image after the clear operation
            iconSpecific.Active = false;

            icon.Active = true;
            icon.Sprite = sprite;
        }

        public void SetIcon(string url)
        {
            // The sprite stays visible until the URL image finishes loading; the Loaded handler
            // then swaps which one is shown.
            iconSpecific.Url = null; // clear called first to start downloading the new image after the clear operation
            iconSpecific.Active = false;

            iconSpecific.Url = url;
        }

        protected override void Initialize()
        {
            base.Initialize();

            icon = Create<UIImage>(transform, "icon");
            icon.Active = false;

            iconSpecific = Create<UICachedRawImageView>(transform, "iconSpecific");
            iconSpecific.Active = false;
            iconSpecific.Loaded += () =>
            {
                icon.Active = false;
                iconSpecific.Active = true;
            };
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            var shorterSide = Mathf.Min(Width, Height);

            // Both images are square, e.g. 80x48 gives 48x48, and centered.
            iconSpecific.Size = icon.Size = new Vector2(shorterSide, shorterSide);
            iconSpecific.Center = icon.Center = Size / 2;
        }
    }
}
