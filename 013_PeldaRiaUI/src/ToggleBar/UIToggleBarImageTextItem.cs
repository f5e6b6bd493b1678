/*
 * A toggle bar segment whose content is a UIImageLabel. The bar asks GetContentWidth for the
 * segment's width, which trims the image label to its icon and text. Layout then stretches the
 * label over the whole segment, so the label's own alignment places the icon and text.
 */
using UnityEngine;

namespace PeldaRia.UI.ToggleBar
{
    /// <summary>
    /// A toggle bar segment showing an icon beside a text, filling the segment.
    /// </summary>
    public class UIToggleBarImageTextItem : UIToggleBarItem
    {
        public UIImageLabel ImageLabel { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            ImageLabel = Create<UIImageLabel>(transform, "ImageLabel");
            // The label takes no raycasts and is laid over the whole segment.
            ImageLabel.RaycastTarget = false;
        }

        public override float GetContentWidth()
        {
            ImageLabel.TrimSize();
            return ImageLabel.Width;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            ImageLabel.Size = Size;
            ImageLabel.Position = Vector2.zero;
            ImageLabel.NeedsLayoutChildren = true;
        }
    }
}
