/*
 * Shows a UIRawImage inside a view and keeps it inset from the view's edges by Insets. Initialize
 * creates the image as a child, and LayoutChildren fits the image to the view's size minus the
 * insets. The TrimSize and Set…PreserveAspect methods work the other way: they size the view from
 * the image or its texture, then add the insets back.
 */
using UnityEngine;
using PeldaRia.UI;

namespace PeldaRia.UI
{
    public class UIRawImageView : UIView
    {
        public UIRawImage RawImage { get; private set; }

        public virtual Color Color { get { return RawImage.Color; } set { RawImage.Color = value; } }

        public Rect UvRect { get { return RawImage.UvRect; } set { RawImage.UvRect = value; } }

        public Texture Texture { get { return RawImage.Texture; } set { RawImage.Texture = value; } }

        public virtual bool Tinted { get { return RawImage.Tinted; } set { RawImage.Tinted = value; } }

        public Insets Insets { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            RawImage = UIRect.Create<UIRawImage>(transform);
            Insets = Insets.zero;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The image fills the view less the insets, with its top-left corner at (Insets.left,
            // Insets.top) in the view's y-down space. Nothing is clamped here, unlike the two-size
            // TrimSize.
            RawImage.Width = Width - Insets.leftRight;
            RawImage.Height = Height - Insets.topBottom;

            RawImage.Position = new Vector2(Insets.left, Insets.top);
        }

        public void TrimSize(bool preserveAspect)
        {
            if (preserveAspect)
            {
                RawImage.SetNativeAspect();
            }

            // The view becomes the image plus the insets and is flagged, so the next
            // LayoutChildren puts the image back at its inset position.
            Width = RawImage.Width + Insets.leftRight;
            Height = RawImage.Height + Insets.topBottom;

            NeedsLayoutChildren = true;
        }

        public void TrimSize(float width, float height, bool preserveAspect)
        {
            // Sizes smaller than the insets clamp the image to zero. The view size is read back
            // after SetNativeAspect, so any change that call makes to the image carries into the
            // view.
            float imageWidth = Mathf.Max(0.0f, width - Insets.leftRight);
            float imageHeight = Mathf.Max(0.0f, height - Insets.topBottom);

            RawImage.Size = new Vector2(imageWidth, imageHeight);

            if (preserveAspect)
            {
                RawImage.SetNativeAspect();
            }
            Width = RawImage.Width + Insets.leftRight;
            Height = RawImage.Height + Insets.topBottom;
            NeedsLayoutChildren = true;
        }

        public void SetWidthPreserveAspect(float width)
        {
            if(Texture == null)
            {
                return;
            }

            float w = Texture.width;
            float h = Texture.height;

            float imageWidth = width - Insets.leftRight;

            // A texture with a zero side, or a width narrower than the insets, shrinks the view to
            // the inset size alone. A null texture leaves the size unchanged.
            if(w == 0.0f || h == 0.0f || imageWidth < 0.0f)
            {
                Size = new Vector2(Insets.leftRight, Insets.topBottom);
                return;
            }

            // Height follows the texture's aspect. A 200x100 texture, width 110 and
            // Insets.leftRight 10 give an image 100 wide, so height is 100/200*100 = 50 plus
            // Insets.topBottom.
            float height = h / w * imageWidth + Insets.topBottom;

            Size = new Vector2(width, height);
        }

        public void SetHeightPreserveAspect(float height)
        {
            if (Texture == null)
            {
                return;
            }

            float w = Texture.width;
            float h = Texture.height;

            float imageHeight = height - Insets.topBottom;
            if (w == 0.0f || h == 0.0f || imageHeight < 0.0f)
            {
                Size = new Vector2(Insets.leftRight, Insets.topBottom);
                return;
            }

            float width = w / h * imageHeight + Insets.leftRight;

            Size = new Vector2(width, height);
        }
    }
}
