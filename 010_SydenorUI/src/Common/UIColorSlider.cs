/*
 * A slider whose background is a gradient texture and whose value maps to a color sampled from
 * that gradient. SetGradient or SetColors store key colors and positions and mark the background
 * dirty, and a resize does the same. Update then rebuilds the background through
 * UpdateBackgroundTexture, which fills sliderColors and paints the background pixels from it.
 * ColorValue reads or writes the slider value through sliderColors, so it depends on that rebuild
 * having run. The gradient ends are inset by half the handle size, so the handle's center sits
 * over the end colors at either extreme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Utils;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Drawing;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common
{
    public class UIColorSlider : UISlider
    {
        /// <summary>
        /// Number of samples in a smooth gradient; a discrete color set uses one sample per color.
        /// </summary>
        protected const int GradientMaxColorCount = 256;

        protected Color[] sliderColors;

        protected bool useGradientPositions;

        private bool needsUpdateBackgroundTexture;

        protected bool Reverse => Direction == Slider.Direction.RightToLeft || Direction == Slider.Direction.TopToBottom;

        /// <summary>
        /// Half the handle length as a fraction of the slide length: a 20 px handle on a 200 px
        /// area gives 0.05.
        /// </summary>
        protected virtual float SliderMargins => HandleSize * 0.5f / HandleSlideAreaLength;

        public Action<Color> ColorChanged { get; set; }

        protected float HandleSlideAreaLength
        {
            get
            {
                if (!Horizontal)
                {
                    return HandleSlideArea.Height;
                }
                else
                {
                    return HandleSlideArea.Width;
                }
            }
        }

        public Color ColorValue
        {
            get
            {
                // Maps Value to an index, clamped so that Value 1 stays in range. With 256 colors,
                // Value 1 gives 256, which is clamped to 255, and Value 0.5 gives 128.
                var index = Math.Min(
                    Mathf.FloorToInt(
                        sliderColors.Length
                        * (Reverse
                            ? 1.0f - Value
                            : Value)),
                    sliderColors.Length - 1);
                return sliderColors[index];
            }
            set
            {
                // A result of -1 leaves Value unchanged. Otherwise index 128 of 256 gives 128 /
                // 255 ≈ 0.502, mirrored for reversed sliders.
                var index = ColorUtils.IndexOfClosest(sliderColors, value);
                if (index > -1)
                {
                    Value = 1.0f * index / (sliderColors.Length - 1);
                    if (Reverse)
                    {
                        Value = 1.0f - Value;
                    }
                }
            }
        }

        protected Color[] sliderKeyColors = { Color.red, Color.green, Color.blue };

        private float[] sliderKeyColorsPositions = { 0.0f, 0.5f, 1.0f };

        public void SetGradient(Color[] keyColors, float[] keyColorsPositions = null)
        {
            // A gradient needs at least two key colors, and explicit positions must pair one to
            // one with the colors.
            if (keyColors.Length < 2)
            {
                throw new ArgumentOutOfRangeException(nameof(keyColors), keyColors.Length,
                    $"Minimum length of {nameof(keyColors)} argument is 2!");
            }

            if (keyColorsPositions != null
                && keyColors.Length != keyColorsPositions.Length)
            {
                throw new ArgumentException(
                    $"Length of {nameof(keyColors)}:{keyColors.Length}, doesn't match length of {nameof(keyColorsPositions)}:{keyColorsPositions.Length}, length of these arrays must be the same!");
            }

            // Smooth mode: the background is sampled GradientMaxColorCount times.
            useGradientPositions = true;
            sliderKeyColors = keyColors;
            if (keyColorsPositions == null)
            {
                keyColorsPositions = Graphics2DUtils.GetUniformGradientLocations(keyColors.Length);
            }

            sliderKeyColorsPositions = keyColorsPositions;

            needsUpdateBackgroundTexture = true;
        }

        public void SetColors(Color[] colors)
        {
            // Discrete mode: the gradient is sampled once per color, at uniform positions.
            useGradientPositions = false;
            sliderKeyColors = colors;
            sliderKeyColorsPositions = Graphics2DUtils.GetUniformGradientLocations(colors.Length);

            needsUpdateBackgroundTexture = true;
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The gradient background shows the whole range, so the fill is hidden.
            Fill.Active = false;
        }

        protected override UIView CreateHandle()
        {
            var handle = base.CreateHandle();
            handle.BackgroundColor = Color.white;
            handle.AddComponent<MouseOverPointer>();

            return handle;
        }

        protected override void Update()
        {
            base.Update();
            UpdateBackgroundTextureIfNeeded();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            UpdateHandleSize();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            // The rebuild happens on the next Update, or earlier through
            // UpdateBackgroundTextureIfNeeded.
            needsUpdateBackgroundTexture = true;
        }

        /// <summary>
        /// Shorthand for:
        /// if (needsUpdateBackgroundTexture)
        /// {
        ///    UpdateBackgroundTexture();
        /// }
        /// 
        /// Can be used to immediately update it - to avoid rare visual artifacts
        /// </summary>
        public void UpdateBackgroundTextureIfNeeded()
        {
            if (needsUpdateBackgroundTexture)
            {
                UpdateBackgroundTexture();
            }
        }

        protected virtual void UpdateHandleSize()
        {
            // A radius of half the handle size rounds the handle's ends.
            Handle.SetCornerRadius(HandleSize * 0.5f);
        }

        protected virtual void UpdateBackgroundTexture()
        {
            // The flag is cleared before the zero-length check, so a slider with no length yet is
            // not retried until something marks it dirty again.
            needsUpdateBackgroundTexture = false;
            if (HandleSlideAreaLength == 0.0f)
            {
                return;
            }

            // The first and last colors are repeated at 0 and 1, and their inner copies are moved
            // to the margins. For example, red, green and blue at 0, 0.5 and 1 with margin 0.05
            // become red, red, green, blue and blue at 0, 0.05, 0.5, 0.95 and 1. This overwrites
            // the caller's first and last positions.
            var keyColor = new List<Color> { sliderKeyColors.First() };
            keyColor.AddRange(sliderKeyColors);
            keyColor.Add(sliderKeyColors.Last());

            var keyPositions = new List<float> { 0.0f };
            keyPositions.AddRange(sliderKeyColorsPositions);
            keyPositions.Add(1.0f);
            keyPositions[1] = SliderMargins;
            keyPositions[^2] = 1.0f - SliderMargins;

            sliderColors = Graphics2DUtils.CreateLinearGradientPixels(useGradientPositions ? GradientMaxColorCount : sliderKeyColors.Length,
                keyColor.ToArray(),
                keyPositions.ToArray());

            if (Reverse)
            {
                Array.Reverse(sliderColors);
            }

            float backgroundRadius = BackgroundThickness * 0.5f;
            Texture2D backgroundTex = global::PeldaRia.Utils.UIUtils.CreateTexture2D(
                (int)Mathf.Ceil(Background.Width),
                (int)Mathf.Ceil(Background.Height),
                backgroundRadius * Vector4.one);

            Color[] colors = backgroundTex.GetPixels();
            int width = backgroundTex.width;
            int height = backgroundTex.height;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int index = (y * width) + x;
                    // Scales the pixel coordinate to a sample index below the sample count. At
                    // width 300 with 256 samples, x 299 gives 299 × 256 / 300 = 255 in integer
                    // math.
                    int positionColorIndex =
                        ((Horizontal ? x : y) * (useGradientPositions ? GradientMaxColorCount : sliderKeyColors.Length)) / (Horizontal ? width : height);
                    // Only RGB comes from the gradient; alpha is kept from the texture that
                    // CreateTexture2D produced with the background radius.
                    colors[index] = new Color(
                        sliderColors[positionColorIndex].r,
                        sliderColors[positionColorIndex].g,
                        sliderColors[positionColorIndex].b,
                        colors[index].a);
                }
            }

            backgroundTex.SetPixels(colors);
            backgroundTex.Apply();
            Sprite oldBackgroundSprite = Background.BackgroundSprite;
            if (oldBackgroundSprite != null
                && oldBackgroundSprite.texture != null
                && oldBackgroundSprite.texture.GetInstanceID() < 0)
            {
                // when the instance id is negative the sprite's texture is probably generated, this is a hack 
                Destroy(oldBackgroundSprite.texture);
            }

            Background.BackgroundSprite = global::PeldaRia.Utils.UIUtils.CreateSprite(backgroundTex);
        }
    }
}
