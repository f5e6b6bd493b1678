/*
 * Overlay view that darkens the screen and cuts out a rounded highlight around a target area.
 * Every Set overload ends in the rectangle overload, which expands the target by an outset on each
 * side. A corner radius is derived when needed, and a fresh SlicedImageInQuad component is rebuilt
 * for each call. Clear and SetMeshToQuad replace the cutout with a plain quad filled with one
 * color.
 */
using PeldaRia.UI;
using Consts = Sydenor.UI.Common.Consts;

using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

namespace Sydenor.UI.Tutorial.NewUserTutorial
{
    public class OldUserTutorialOverlayView : UIView
    {
        public Vector2 Outset { get; set; } = new(10, 10);
        public Color ColorOutside { get; set; } = Consts.Colors.Design3.Background.Overlay;
        public Color ColorInside { get; set; } = Consts.Colors.Black0;
        public Color ColorGlow { get; set; } = Consts.Colors.Design3.Border.Focus;
        public Color ColorBorder { get; set; } = Consts.Colors.Design3.Border.Focus;
        public string SpritePath { get; set; } = "";
        public int OutlineSize { get; set; } = 4;
        public int BorderSize { get; set; } = 32;
        public int? CornerRadiusOverride { get; set; }

        private SlicedImageInQuad image;
        public Rect Rect { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            Image displayImage = GetComponent<Image>(); //prevent the Canvas Displayimage.raycasttarget to mask the raycast of this GameObject
            if (displayImage)
                DestroyImmediate(displayImage);
        }

        /// <summary>
        /// Core overload that all the other Set overloads call. The image is rebuilt with the
        /// view's own Size as its area and the given rect as the cutout.
        /// </summary>
        public void Set(Rect rect, string spritePath, int cornerSize, int outlineSize, int borderSize,
            Color colorOutside, Color colorCutout, Color colorGlow, Color colorBorder)
        {
            Rect = rect;
            // The previous SlicedImageInQuad is destroyed and a new one is added on every Set or
            // SetMeshToQuad call.
            RenewImageComponent();

            image.Set(Size, spritePath, cornerSize, outlineSize, borderSize, rect, colorOutside, colorCutout, colorGlow, colorBorder);
        }

        public void Set(UIView uiView, Vector2 outset, string spritePath, int cornerSize, int outlineSize, int borderSize,
            Color colorOutside, Color colorInside, Color colorOutline)
        {
            // The colorOutline argument becomes the glow color, while the border color always
            // comes from the ColorBorder property.
            Set(GetOverlayRect(uiView.Position, uiView.Size, outset), spritePath, cornerSize, outlineSize, borderSize, colorOutside, colorInside, colorOutline, ColorBorder);
        }

        public void Set(UIView uiView)
        {
            Vector2 position;
            // Uses the on-screen position when it can be resolved, and otherwise falls back to the
            // view's Position.
            if (!uiView.TryGetPositionOnScreen(out position, out _))
            {
                position = uiView.Position;
            }

            // Corner radius is the view's x corner radius plus the x outset, rounded up. For
            // example, 12.3 + 10 gives 23.
            Set(GetOverlayRect(position, uiView.Size, Outset), SpritePath,
                Mathf.CeilToInt(uiView.CornerRadius.x + Outset.x), OutlineSize, BorderSize, ColorOutside, ColorInside, ColorGlow, ColorBorder);
        }

        public void Set(Rect rect)
        {
            // Unless overridden, the corner is half the height plus the x outset. For example,
            // height 40 with outset 10 gives 30, which makes pill-shaped ends.
            Set(GetOverlayRect(rect.position, rect.size, Outset), SpritePath,
                CornerRadiusOverride.HasValue ? CornerRadiusOverride.Value : Mathf.CeilToInt(rect.height / 2 + Outset.x),
                OutlineSize,
                BorderSize,
                ColorOutside,
                ColorInside,
                ColorGlow,
                ColorBorder);
        }

        public void Set(Vector2 position, Vector2 size, Vector4 cornerRadius)
        {
            Set(GetOverlayRect(position, size, Outset), SpritePath, Mathf.CeilToInt(cornerRadius.x + Outset.x), OutlineSize, BorderSize, ColorOutside, ColorInside, ColorGlow, ColorBorder);
        }

        public void SetMeshToQuad(Vector2 size, Color vertexColor)
        {
            RenewImageComponent();
            image.SetMeshToQuad(size, vertexColor);
        }

        public void SetMeshToQuad(Vector2 size)
        {
            SetMeshToQuad(size, ColorOutside);
        }

        /// <summary>
        /// Fills the whole view with the outside color, with no cutout.
        /// </summary>
        public void Clear()
        {
            SetMeshToQuad(Size);
        }

        private void RenewImageComponent()
        {
            if (image != null)
                DestroyImmediate(image);
            image = AddComponent<SlicedImageInQuad>();
            image.useSpriteMesh = true;
        }

        /// <summary>
        /// The outset grows the rect on every side. Position (100,50), size (200,40) and outset
        /// (10,10) give a rect at (90,40) with size (220,60).
        /// </summary>
        private Rect GetOverlayRect(Vector2 position, Vector2 size, Vector2 outset)
        {
            return new Rect(position - outset, size + outset * 2);
        }
    }
}
