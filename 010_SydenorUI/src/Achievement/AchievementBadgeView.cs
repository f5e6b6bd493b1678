/*
 * Shows an achievement logo loaded from a URL inside a transparent view 120 units wide, with the
 * image kept square at the view's width and centred horizontally. Initialize must run before Set,
 * which points the image at a URL and asks for a layout pass. TrimHeight makes the view itself
 * square.
 */
using PeldaRia.UI;
using UnityEngine;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;

namespace Sydenor.UI.Achievement
{
    public class AchievementBadgeView : UIView
    {
        public const int ReferenceWidth = 120;
        const int LabelOffset = 16;
        UICachedRawImageView logoImage;

        protected override void Initialize()
        {
            base.Initialize();
            BackgroundColor = Colors.Clear;
            Width = ReferenceWidth;

            logoImage = UIRect.Create<UICachedRawImageView>(transform);
            logoImage.name = "logoImage";
            logoImage.Color = BackgroundColor;
        }
        public void Set(string logoUrl)
        {
            // The image keeps the clear background tint until loading succeeds. Nothing shows
            // while the URL is pending or after a failed load.
            logoImage.Loaded = () => logoImage.Color = logoImage.IsLoaded ? Color.white : BackgroundColor;
            logoImage.Url = logoUrl;
            NeedsLayoutChildren = true;
        }
        public void TrimHeight()
        {
            Height = Width;
            NeedsLayoutChildren = true;
        }
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            logoImage.Size = new Vector2(Width, Width);
            logoImage.CenterX = Width / 2;
        }
    }
}
