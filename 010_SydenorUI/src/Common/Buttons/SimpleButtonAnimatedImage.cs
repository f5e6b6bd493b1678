/*
 * Adds a Lottie animated image to a SimpleButton, keeps it at the button image's position on every
 * layout, and plays it when the pointer enters or the button is selected. In Awake the static
 * background is made transparent so only the animation shows.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PeldaRia.UI;

namespace Sydenor.UI.Common.Buttons
{
    [RequireComponent(typeof (SimpleButton))]
    public class SimpleButtonAnimatedImage : SimpleButtonExtension, IPointerEnterHandler, ISelectHandler
    {
        public UILottieImage AnimatedImage { get; private set; }
        
        public Vector2 Size
        {
            get => AnimatedImage.Size;
            set => AnimatedImage.Size = value;
        }

        protected override void Awake()
        {
            base.Awake();
            AnimatedImage = UIRect.Create<UILottieImage>(transform, null);
            AnimatedImage.name = "AnimatedImage";
            
            // When hover colors exist they would repaint the background on state changes, so the
            // clear colour is set there; otherwise the image colour is cleared directly.
            var hoverColors = SimpleButton.HoverColors(false);
            if (hoverColors != null)
            {
                hoverColors.ButtonColors = hoverColors.ButtonColors.With(background:new Styles.StateColors(Color.clear));
            }
            else
            {
                SimpleButton.Image.Color = Color.clear;
            }
        }

        public void SetAnimationAsset(string path, int width = 128, int height = 128)
        {
            AnimatedImage.SetAnimationAsset(path, width, height);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            // Runs from the button's OnLayout, after the button image has been positioned.
            AnimatedImage.Position = SimpleButton.Image.Position;
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) => Play();
        void ISelectHandler.OnSelect(BaseEventData eventData) => Play();

        private void Play()
        {
            AnimatedImage.Play();
        }
    }
}
