/*
 * A vertical slider whose track shows a gradient through a part's available colors and whose
 * value, 0 to 1, picks one of 212 sampled colors. Set replaces the key colors, rebuilds the
 * samples and the track texture, then moves the handle to the sample closest to the selected
 * color. Each value change recolors the dot on the handle and raises SelectedColorChanged with the
 * part. Until Set runs, sliderColors is null and value changes are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Utils;
using PeldaRia.Utils;
using PeldaRia.Utils.Drawing;
using UnityEngine;
using UnityEngine.UIElements;
using Color = UnityEngine.Color;

namespace Sydenor.UI.UIToolkit.Garage.Avatar
{
    [UxmlElement]
    public partial class ColorSlider: Slider
    {
        private const int Height = 212;
        
        /// <summary>
        /// The slider's input element, found by its UI Toolkit class name.
        /// </summary>
        public VisualElement NavigationElement => this.Q<VisualElement>(className: "unity-slider__input");
        
        private readonly VisualElement background;
        private readonly VisualElement colorDot;

        /// <summary>
        /// Defaults used only until Set replaces them.
        /// </summary>
        private float[] sliderKeyColorsPositions = new float[] { 0, 1f / 2, 1f };
        private Color[] sliderKeyColors = new Color[]
        {
            Color.red, Color.green, Color.blue
        };
        /// <summary>
        /// Gradient samples, one per texture row, written by UpdateBackgroundTexture and read by
        /// ValueChanged and Set.
        /// </summary>
        private Color[] sliderColors;
        
        private AvatarPartItem currentPart;

        public Action<AvatarPartItem, Color> SelectedColorChanged;

        public ColorSlider() : base()
        {
            // Low and high values are flipped
            direction = SliderDirection.Vertical;
            highValue = 1;
            
            colorDot = new VisualElement();
            colorDot.EnableInClassList("colorDot", true);
            // The dot sits inside the dragger, so it moves with the handle.
            this.Q("unity-dragger").Add(colorDot);
            
            background = this.Q("unity-tracker");
            this.RegisterValueChangedCallback(ValueChanged);
        }

        private void ValueChanged(ChangeEvent<float> evt)
        {
            if (sliderColors == null || sliderColors.Length == 0) return;
            
            // Example with 212 samples: value 0.5 gives floor(106) = index 106; value 1 gives 212,
            // clamped to 211.
            var color = sliderColors[Mathf.Min(Mathf.FloorToInt(sliderColors.Length * evt.newValue), sliderColors.Length - 1)];
            colorDot.style.backgroundColor = color;

            SelectedColorChanged?.Invoke(currentPart, color);
        }

        /// <summary>
        /// Sets the gradient colors of the slider and slides to the currently selected color or to the last color if not found in the range of colors
        /// </summary>
        public void Set(AvatarPartItem part, Color selectedColor)
        {
            var keyColors = part.AvailableColors.Colors.Select(ColorUtils.FromHex).ToArray();
            // Checked before any state changes, so a rejected part leaves the previous part and
            // gradient in place.
            if (keyColors.Length < 2)
                throw new ArgumentOutOfRangeException(nameof(keyColors), keyColors.Length,
                    "Minimum length of keyColors argument is 2!");
            
            currentPart = part;
            
            sliderKeyColors = keyColors;
            sliderKeyColorsPositions = Graphics2DUtils.GetUniformGradientLocations(keyColors.Length);
            
            UpdateBackgroundTexture();
            
            var index = ColorUtils.IndexOfClosest(sliderColors, selectedColor);
            // Example: closest index 211 of 212 gives value 1; index 106 gives 106/211 ≈ 0.502,
            // which ValueChanged maps back to floor(106.5) = 106. A result of -1 puts the handle
            // at 0.
            value = index > -1 ? (float)index / (sliderColors.Length - 1) : 0;
        }

        private void UpdateBackgroundTexture()
        {
            // Example with the default keys red, green, blue at 0, 0.5, 1: colors become red, red,
            // green, blue, blue and positions 0, 0, 0.5, 1, 1.
            var keysColors = new List<Color>() { sliderKeyColors[0] };
            keysColors.AddRange(sliderKeyColors);
            keysColors.Add(sliderKeyColors[^1]);

            var keysPositions = new List<float>() { 0f };
            keysPositions.AddRange(sliderKeyColorsPositions);
            keysPositions.Add(1f);
            // The original first and last keys are forced to 0 and 1 whatever
            // GetUniformGradientLocations returned, so the gradient spans the full track.
            keysPositions[1] = 0f;
            keysPositions[^2] = 1f;
            
            
            sliderColors = Graphics2DUtils.CreateLinearGradientPixels(Height, keysColors.ToArray(), keysPositions.ToArray());
            // Reversed, so sample 0 holds the last key color; ValueChanged and Set both index this
            // reversed array.
            Array.Reverse(sliderColors);
            
            var w = Mathf.Ceil(20);
            var h = Mathf.Ceil(Height);
            var borderRadius = 10 * Vector4.one;
            var borderWidth = 0;

            // A 20 by 212 texture with a 10-pixel radius on every corner and no border.
            var tex = UIUtils.CreateTexture2D((int)w, (int)h, borderRadius, borderWidth, true);
            var pixels = tex.GetPixels32();
            var texWidth = tex.width;
            var texHeight = tex.height;

            for (int i = 0; i < texHeight; i++)
            {
                for (int j = 0; j < texWidth; j++)
                {
                    var pixelIndex = i * texWidth + j;
                    // Scales texture rows to gradient samples; with texHeight equal to Height (212) this
                    // is one-to-one.
                    var colorIndex = i * Height / texHeight;
                    var sliderColor = sliderColors[colorIndex];
                    // Only RGB comes from the gradient; each pixel keeps the alpha of the created
                    // texture, converted from a byte to the 0 to 1 range.
                    pixels[pixelIndex] = new Color(sliderColor.r, sliderColor.g, sliderColor.b, pixels[pixelIndex].a / 255f);
                }
            }

            tex.SetPixels32(pixels);
            tex.Apply();
            
            background.style.backgroundImage = new StyleBackground(tex);
        }
    }
}
