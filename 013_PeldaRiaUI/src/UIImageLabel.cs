using UnityEngine;

namespace PeldaRia.UI
{
    /// <summary>
    /// A view with an icon beside a label: the icon on the left, Space between them, the pair
    /// centred on the view's height inside the Insets and placed along the row as
    /// HorizontalAlignment says. The icon takes room only once it has a sprite.
    /// </summary>
    public class UIImageLabel : UIView
    {
        public const float DefaultSpace = 10f;

        public UILabel Label { get; private set; }

        public UIImage Image { get; private set; }

        public string Text
        {
            get => Label.Text;
            set
            {
                Label.Text = value;
                NeedsLayoutChildren = true;
            }
        }

        public Sprite Sprite
        {
            get => Image.Sprite;
            set
            {
                Image.Sprite = value;
                NeedsLayoutChildren = true;
            }
        }

        public float Space { get; set; } = DefaultSpace;

        public Insets Insets { get; set; } = Insets.zero;

        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Left;

        protected bool HasImage => Image.Sprite != null;

        protected override void Initialize()
        {
            base.Initialize();

            Image = Create<UIImage>(transform, "Image");
            Image.ImageComponent.raycastTarget = false;
            Label = Create<UILabel>(transform, "Label");
            Label.Alignment = TextAnchor.MiddleLeft;
        }

        /// <summary>
        /// The icon and label widths, plus Space when both show.
        /// </summary>
        protected float GetContentWidth() => HasImage ? Image.Width + Space + Label.Width : Label.Width;

        /// <summary>
        /// Sizes the label to its text and the view to the content plus the insets; the height is
        /// the taller of icon and label.
        /// </summary>
        public void TrimSize()
        {
            Label.TrimSize();
            float contentHeight = HasImage ? Mathf.Max(Image.Height, Label.Height) : Label.Height;
            Size = new Vector2(Insets.leftRight + GetContentWidth(), Insets.topBottom + contentHeight);
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            float free = Width - Insets.leftRight - GetContentWidth();
            float x = Insets.left;
            if (HorizontalAlignment == HorizontalAlignment.Center)
                x += free / 2f;
            else if (HorizontalAlignment == HorizontalAlignment.Right)
                x += free;

            float centerY = Insets.top + (Height - Insets.topBottom) / 2f;
            if (HasImage)
            {
                Image.Left = x;
                Image.CenterY = centerY;
                x = Image.Right + Space;
            }

            Label.Left = x;
            Label.CenterY = centerY;
        }
    }
}
