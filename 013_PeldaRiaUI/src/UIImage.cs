using UnityEngine;
using UnityEngine.UI;

namespace PeldaRia.UI
{
    /// <summary>
    /// A sprite in a rect, drawn by an Image.
    /// </summary>
    public class UIImage : UIRect
    {
        public Image ImageComponent { get; private set; }

        public Sprite Sprite
        {
            get => ImageComponent.sprite;
            set => ImageComponent.sprite = value;
        }

        public Color Color
        {
            get => ImageComponent.color;
            set => ImageComponent.color = value;
        }

        public Image.Type ImageType
        {
            get => ImageComponent.type;
            set => ImageComponent.type = value;
        }

        public bool PreserveAspect
        {
            get => ImageComponent.preserveAspect;
            set => ImageComponent.preserveAspect = value;
        }

        public Image.FillMethod FillMethod
        {
            get => ImageComponent.fillMethod;
            set => ImageComponent.fillMethod = value;
        }

        public float FillAmount
        {
            get => ImageComponent.fillAmount;
            set => ImageComponent.fillAmount = value;
        }

        /// <summary>
        /// The sprite's size in pixels; zero without a sprite.
        /// </summary>
        public Vector2 NativeSize => Sprite != null ? Sprite.rect.size : Vector2.zero;

        /// <summary>
        /// Sizes the rect to the sprite's pixels.
        /// </summary>
        public void SetNativeSize()
        {
            Size = NativeSize;
        }

        protected override void Initialize()
        {
            base.Initialize();

            ImageComponent = AddComponent<Image>();
        }
    }
}
