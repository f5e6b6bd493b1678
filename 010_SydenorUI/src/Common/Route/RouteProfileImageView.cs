/*
 * Two image views draw a route profile through a material loaded from Resources, one for a raw
 * texture and one for a sprite. The red channel of the tint color carries a progress value to that
 * material. Initialize starts the progress at 0.5 with full alpha. Progress writes only the red
 * channel, clamped to 0..1, and goes through base.Color because the public Color and Tinted
 * setters throw.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Route
{
    public class RouteProfileRawImageView : UICachedRawImageView
    {
        private const string MaterialPath = "Materials/RouteProfileProgressMaterial";

        protected override void Initialize()
        {
            base.Initialize();
            // This goes through base.Color because this class's own Color setter throws.
            base.Color = new Color(0.5f, 0, 0, 1);
            var material = Resources.Load<Material>(MaterialPath);
            RawImage.RawImageComponent.material = material;
        }

        public float Progress
        {
            get => Color.r;
            set
            {
                var c = Color;
                // For example, 1.3 is stored as 1 and -0.2 as 0; green, blue and alpha stay as
                // they were.
                c.r = Mathf.Clamp01(value);
                base.Color = c;
            }
        }

        public override bool Tinted
        {
            // Always reports tinted, and any attempt to change that throws.
            get => true;
            set
            {
                throw new System.InvalidOperationException("Cannot set Tint for RouteProfileRawImageView");
            }
        }

        public override Color Color
        {
            get => base.Color;
            set => throw new System.InvalidOperationException("Cannot set Color for RouteProfileRawImageView");
        }
    }
    
    /// <summary>
    /// Matches the raw-image version above, but assigns the material to the sprite image component
    /// instead.
    /// </summary>
    public class RouteProfileImageView: UICachedImageView
    {
        private const string MaterialPath = "Materials/RouteProfileProgressMaterial";

        protected override void Initialize()
        {
            base.Initialize();
            base.Color = new Color(0.5f, 0, 0, 1);
            var material = Resources.Load<Material>(MaterialPath);
            Image.ImageComponent.material = material;
        }

        public float Progress
        {
            get => Color.r;
            set
            {
                var c = Color;
                c.r = Mathf.Clamp01(value);
                base.Color = c;
            }
        }

        public override bool Tinted
        {
            get => true;
            set
            {
                throw new System.InvalidOperationException("Cannot set Tint for RouteProfileImageView");
            }
        }

        public override Color Color
        {
            get => base.Color;
            set => throw new System.InvalidOperationException("Cannot set Color for RouteProfileImageView");
        }
    }
}
