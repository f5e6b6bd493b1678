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

        protected override void Initialize()
        {
            base.Initialize();

            ImageComponent = AddComponent<Image>();
        }
    }
}
