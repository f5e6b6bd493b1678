using UnityEngine;

namespace PeldaRia.UI
{
    /// <summary>
    /// View that hosts a single UIImage child inset from its own edges by Insets. An untinted
    /// image shows the sprite's own colours and keeps Color for when it is tinted again.
    /// </summary>
    public class UIImageView : UIView
    {
        private Color color = Color.white;
        private bool tinted = true;

        public UIImage Image { get; private set; }

        public virtual Color Color
        {
            get => color;
            set
            {
                color = value;
                ApplyColor();
            }
        }

        public virtual bool Tinted
        {
            get => tinted;
            set
            {
                tinted = value;
                ApplyColor();
            }
        }

        public Insets Insets { get; set; }

        public Sprite Sprite
        {
            get => Image.Sprite;
            set => Image.Sprite = value;
        }

        public bool PreserveAspect
        {
            get => Image.PreserveAspect;
            set => Image.PreserveAspect = value;
        }

        protected override void Initialize()
        {
            base.Initialize();

            Image = Create<UIImage>(transform, "Image");
            Insets = Insets.zero;
            ApplyColor();
        }

        private void ApplyColor()
        {
            if (Image != null)
                Image.Color = tinted ? color : Color.white;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            Image.Size = new Vector2(Width - Insets.leftRight, Height - Insets.topBottom);
            Image.Position = new Vector2(Insets.left, Insets.top);
        }
    }
}
