/*
 * Builds a two-handle range slider from two UIBaseSlider children that share one value range and
 * direction, laid over a background bar and a fill view that spans the chosen interval. The public
 * value setters clamp each handle against the other. When a slider reports a change, OnValueChange
 * snaps the handle that moved back onto the other if they have crossed, redraws the fill and
 * raises ValueChanged with (lower, upper). LayoutChildren stretches both sliders over the whole
 * rect, then narrows their handle slide area so the two handles sit beside each other rather than
 * on top of each other.
 */
using System;
using System.Linq;
using Sydenor.UI.Common.Factories;
using PeldaRia.Common;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UI;
using Screen = UnityEngine.Device.Screen;

namespace Sydenor.UI.Common {
    public class UIRangeSlider : UIRect {
        /// <summary>
        /// A negative inset means LayoutChildren uses the smaller of Width and Height instead.
        /// </summary>
        public float BackgroundInset { get; set; } = -1;
        public Action<float, float> ValueChanged;

        private UIBaseSlider sliderLower;
        private UIBaseSlider sliderUpper;
        public UIView HandleLower => sliderLower.Handle;
        public UIView HandleUpper => sliderUpper.Handle;

        private float backgroundThickness = 8;

        public UIView Background { get; private set; }
        public UIView Fill { get; private set; }

        public (float min, float max) ValueRange {
            // Reads only the lower slider; the setter writes both, so the two always share one
            // range.
            get => (sliderLower.MinValue, sliderLower.MaxValue);
            set {
                sliderLower.MinValue = sliderUpper.MinValue = value.Item1;
                sliderLower.MaxValue = sliderUpper.MaxValue = value.Item2;
            }
        }

        public (float, float) Value {
            get => (ValueLower, ValueUpper);
            set {
                // The order depends on where the new range lies, so neither clamp compares
                // against the other handle's old value.
                if (value.Item1 > ValueUpper) {
                    // Example: with current values (2, 4) and a new value of (6, 8), the upper
                    // handle is set to 8 first, so the lower handle's 6 is not clamped down to the
                    // old 4.
                    ValueUpper = value.Item2;
                    ValueLower = value.Item1;
                } else {
                    ValueLower = value.Item1;
                    ValueUpper = value.Item2;
                }
            }
        }

        public float ValueLower {
            get => sliderLower.Value;
            // Clamps against the upper handle's current value, so a lower value above it lands on
            // it.
            set => sliderLower.Value = value <= sliderUpper.Value ? value : sliderUpper.Value;
        }
        public float ValueUpper {
            get => sliderUpper.Value;
            // Mirrors ValueLower: a value below the lower handle is raised to the lower handle's
            // value.
            set => sliderUpper.Value = value >= sliderLower.Value ? value : sliderLower.Value;
        }

        public Slider SliderLowerComponent => sliderLower.SliderComponent;
        public Slider SliderUpperComponent => sliderUpper.SliderComponent;

        public Slider.Direction Direction {
            get => sliderLower.Direction;
            set => sliderLower.Direction = sliderUpper.Direction = value;
        }

        public bool WholeNumbers {
            get => sliderLower.SliderComponent.wholeNumbers;
            set => sliderLower.SliderComponent.wholeNumbers = sliderUpper.SliderComponent.wholeNumbers = value;
        }

        public bool Horizontal {
            // Reads only the lower slider; the Direction setter keeps both sliders the same.
            get => sliderLower.SliderComponent.direction is Slider.Direction.LeftToRight or Slider.Direction.RightToLeft;
        }

        public float BackgroundThickness {
            get => backgroundThickness;
            set {
                backgroundThickness = value;
                // Marks the layout dirty so the background is resized with the new thickness on
                // the next layout pass.
                NeedsLayoutChildren = true;
            }
        }

        protected override void Initialize() {
            base.Initialize();

            Size = new Vector2(200, 40);

            Background = Create<UIView>(transform, "Background");
            Background.BackgroundColor = Color.white;
            Fill = Create<UIView>(transform, "Fill");
            Fill.BackgroundColor = new Color(0.7f, 0.7f, 0.7f);

            // Default values are normalized positions, so the lower handle starts at the minimum
            // and the upper handle at the maximum.
            sliderLower = CreateSlider("sliderLower", 0, OnLeftValueChange);
            sliderUpper = CreateSlider("sliderUpper", 1, OnRightValueChange);

            sliderLower.Handle.AddComponent<MouseOverPointer>();
            sliderUpper.Handle.AddComponent<MouseOverPointer>();
        }

        protected override void LayoutChildren() {
            base.LayoutChildren();
            if (Horizontal) {
                // The lower handle pivots on its far edge and the upper on its near edge, so equal
                // values put the handles edge to edge instead of overlapping.
                sliderLower.Handle.RectTransform.pivot = new Vector2(1, 0.5f);
                sliderUpper.Handle.RectTransform.pivot = new Vector2(0, 0.5f);
            } else {
                sliderLower.Handle.RectTransform.pivot = new Vector2(0.5f, 1);
                sliderUpper.Handle.RectTransform.pivot = new Vector2(0.5f, 0);
            }
            sliderLower.Size = Size;
            sliderUpper.Size = Size;

            // The sliders lay themselves out first, so the slide-area values set below come after
            // their own layout.
            sliderLower.LayoutChildrenIfNeeded();
            sliderUpper.LayoutChildrenIfNeeded();

            if (Horizontal) {
                // Example: Width 200 with two 20-wide handles gives a slide area 160 wide that
                // starts at x = 20.
                sliderLower.HandleSlideArea.Width = sliderUpper.HandleSlideArea.Width = Width - HandleLower.Width - HandleUpper.Width;
                sliderLower.HandleSlideArea.Left = sliderUpper.HandleSlideArea.Left = HandleLower.Width;
            } else {
                sliderLower.HandleSlideArea.Height = sliderUpper.HandleSlideArea.Height = Height - HandleLower.Height - HandleUpper.Height;
                sliderLower.HandleSlideArea.Top = sliderUpper.HandleSlideArea.Top = HandleLower.Height;
            }

            // Example: the default 200x40 size and an inset of -1 give an inset of 40, so the bar
            // is 160x8, centred.
            var backgroundInset = BackgroundInset >= 0 ? BackgroundInset : Math.Min(Width, Height);
            Background.Size = Horizontal ? new Vector2(Width - backgroundInset, backgroundThickness) : new Vector2(backgroundThickness, Height - backgroundInset);
            Background.Center = Size * 0.5f;

            UpdateFillArea();
        }

        /// <summary>
        /// Writes the sliders directly instead of going through the clamping setters, putting the
        /// handles at the minimum and maximum.
        /// </summary>
        public void SetValuesToDefault() {
            sliderLower.Value = sliderLower.MinValue;
            sliderUpper.Value = sliderUpper.MaxValue;
        }

        void OnLeftValueChange() => OnValueChange(true);
        void OnRightValueChange() => OnValueChange(false);

        /// <summary>
        /// handleA is true when the lower slider changed. Comparing normalized values matches
        /// comparing values, because both sliders share range and direction.
        /// </summary>
        void OnValueChange(bool handleA) {
            // CreateSlider sets NormalizedValue after adding this listener, so a callback can
            // arrive before both fields are assigned.
            if (sliderUpper == null || sliderLower == null) {
                return;
            }

            if (sliderLower.NormalizedValue > sliderUpper.NormalizedValue) {
                if (handleA) {
                    sliderLower.NormalizedValue = sliderUpper.NormalizedValue;
                } else {
                    sliderUpper.NormalizedValue = sliderLower.NormalizedValue;
                }
            }

            UpdateFillArea();
            ValueChanged?.Invoke(ValueLower, ValueUpper);
        }

        void UpdateFillArea() {
            // Fill length is the normalized gap times the slide area. Example: 0.25 and 0.75 over
            // a 160-wide area starting at 20 give width 80 at x = 60.
            Fill.Size = Horizontal ? new Vector2((sliderUpper.NormalizedValue - sliderLower.NormalizedValue) * sliderLower.HandleSlideArea.Width, Background.Height) : new Vector2(Background.Width, (sliderUpper.NormalizedValue - sliderLower.NormalizedValue) * sliderLower.HandleSlideArea.Height);
            Fill.Position = Horizontal ? new Vector2(sliderLower.HandleSlideArea.Left + sliderLower.NormalizedValue * sliderLower.HandleSlideArea.Width, Background.Top) : new Vector2(Background.Left,  sliderLower.HandleSlideArea.Top + sliderLower.NormalizedValue * sliderLower.HandleSlideArea.Height);
        }

        UIBaseSlider CreateSlider(string goName, float defaultValue, Action valueChanged) {
            var slider = Create<UIBaseSlider>(transform, goName);
            slider.OnValueChanged.AddListener(_ => valueChanged());
            slider.NormalizedValue = defaultValue;
            return slider;
        }
    }

}
