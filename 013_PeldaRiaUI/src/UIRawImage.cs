using UnityEngine;
using UnityEngine.UI;

namespace PeldaRia.UI
{
    /// <summary>
    /// A texture in a rect, drawn by a RawImage. An untinted image shows the texture's own colours
    /// and keeps Color for when it is tinted again.
    /// </summary>
    public class UIRawImage : UIRect
    {
        private Color color = Color.white;
        private bool tinted = true;

        public RawImage RawImageComponent { get; private set; }

        public Texture Texture
        {
            get => RawImageComponent.texture;
            set => RawImageComponent.texture = value;
        }

        public Rect UvRect
        {
            get => RawImageComponent.uvRect;
            set => RawImageComponent.uvRect = value;
        }

        public Color Color
        {
            get => color;
            set
            {
                color = value;
                ApplyColor();
            }
        }

        public bool Tinted
        {
            get => tinted;
            set
            {
                tinted = value;
                ApplyColor();
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            RawImageComponent = AddComponent<RawImage>();
        }

        /// <summary>
        /// Fits the rect to the texture's aspect inside its current size; a rect of no size takes
        /// the texture's own size.
        /// </summary>
        public void SetNativeAspect()
        {
            if (Texture == null || Texture.width == 0 || Texture.height == 0)
            {
                return;
            }

            float aspect = (float)Texture.width / Texture.height;

            if (Width <= 0f || Height <= 0f)
            {
                Size = new Vector2(Texture.width, Texture.height);
            }
            else if (Width / Height > aspect)
            {
                Width = Height * aspect;
            }
            else
            {
                Height = Width / aspect;
            }
        }

        /// <summary>
        /// Sets the width and the height that keeps the texture's aspect.
        /// </summary>
        public void SetWidthPreserveAspect(float width)
        {
            if (Texture == null || Texture.width == 0)
            {
                return;
            }

            Size = new Vector2(width, width * Texture.height / Texture.width);
        }

        /// <summary>
        /// Sets the height and the width that keeps the texture's aspect.
        /// </summary>
        public void SetHeightPreserveAspect(float height)
        {
            if (Texture == null || Texture.height == 0)
            {
                return;
            }

            Size = new Vector2(height * Texture.width / Texture.height, height);
        }

        private void ApplyColor()
        {
            RawImageComponent.color = tinted ? color : new Color(1f, 1f, 1f, color.a);
        }
    }
}
