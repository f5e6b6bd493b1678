/*
 * Shows a square sun-beams texture centered in the view and spins it clockwise, one full turn
 * every 15 seconds.
 */
using Sydenor.LottieLib;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Tiles.Widgets
{
    public class SunbeamsView : UIView
    {
        private static Texture sunbeamsTexture;
        private static Texture SunbeamsImage => sunbeamsTexture ?? (sunbeamsTexture = Resources.Load<Texture2D>("Images/Design3/Tiles/image-challenge-sun-beams"));

        private UIRawImageView image;

        private const float RotationsPerSecond = 1 / 15f;

        protected override void Initialize()
        {
            base.Initialize();
            image = Create<UIRawImageView>(transform, "image");
            image.Texture = SunbeamsImage;
            NeedsLayoutChildren = true;
            // A centered pivot makes the image rotate about its own middle.
            image.RectTransform.pivot = new Vector2(0.5f, 0.5f);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // A square with the view's shorter side, so the rotating texture is never squashed.
            image.Size = Vector2.one * Mathf.Min(Width, Height);
            image.Position = Size / 2f;
        }

        protected override void Update()
        {
            base.Update();

            // Scaling by deltaTime keeps the speed independent of frame rate. Example: at 60 fps
            // each frame turns -360/15/60 = -0.4 degrees about z.
            image.transform.Rotate(new Vector3(0, 0, Time.deltaTime * RotationsPerSecond * -360f), Space.Self);
        }
    }
}
