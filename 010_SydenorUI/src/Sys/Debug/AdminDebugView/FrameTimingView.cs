/*
 * Draws a 240 by 64 badge laid out as a two-by-two grid of monospaced labels. The labels show main
 * thread, render thread, GPU and wait-for-present times in milliseconds. Its
 * FrameTimingViewController is added in Awake and calls the four setters. Each setter also takes a
 * highlight sign that picks the label colour. The whole badge acts as a button: a tap toggles
 * unlimited frame rate on the shared GraphicsQualityController and shows a green border while that
 * is on.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Sys.GraphicQuality;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Sys.Debug.AdminDebugView
{
    public class FrameTimingView : UIView
    {
        UILabel mainThreadLabel;
        UILabel renderThreadLabel;
        UILabel gpuLabel;
        UILabel waitTimeLabel;

        Button button;
        /// <summary>
        /// Kept only here and starts false; it is never read back from the graphics quality
        /// controller, so it reflects clicks on this view alone.
        /// </summary>
        bool isUnlimitedFps;
        
        protected override void Awake()
        {
            base.Awake();
            AddComponent<FrameTimingViewController>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            Size = new Vector2(240, 64);
            BackgroundColor = Colors.Black50;
            SetCornerRadius(12);
            
            // The left column holds MT at the top and RT at the bottom, and the right column holds
            // GPU and WAIT the same way.
            mainThreadLabel = CreateLabel(24, 10, 24);
            mainThreadLabel.name = "mainThreadLabel";
            // Each label spans the full badge height, so top or bottom alignment decides which row
            // its text shows in.
            mainThreadLabel.VerticalAlignment = TMPro.VerticalAlignmentOptions.Top;
            
            renderThreadLabel = CreateLabel(24, 10, 24);
            renderThreadLabel.name = "renderThreadLabel";
            renderThreadLabel.VerticalAlignment = TMPro.VerticalAlignmentOptions.Bottom;
            
            gpuLabel = CreateLabel(24, 10, 24);
            gpuLabel.name = "gpuLabel";
            gpuLabel.VerticalAlignment = TMPro.VerticalAlignmentOptions.Top;
            
            waitTimeLabel = CreateLabel(24, 10, 24);
            waitTimeLabel.name = "waitTimeLabel";
            waitTimeLabel.VerticalAlignment = TMPro.VerticalAlignmentOptions.Bottom;

            // Added to the view itself, so the whole badge area takes clicks.
            button = AddComponent<Button>();
            button.onClick.AddListener(OnButtonClick);
        }

        public void SetMainThreadMs(double value, int highlight = 0)
        {
            // F1 keeps one decimal, so 16.666 shows as "MT:16.7".
            mainThreadLabel.Text = $"MT:{value:F1}";
            mainThreadLabel.Color = GetColor(highlight);
        }
        
        public void SetRenderThreadMs(double value, int highlight = 0)
        {
            renderThreadLabel.Text = $"RT:{value:F1}";
            renderThreadLabel.Color = GetColor(highlight);
        }
        
        public void SetGpuMs(double value, int highlight = 0)
        {
            gpuLabel.Text = $"GPU:{value:F1}";
            gpuLabel.Color = GetColor(highlight);
        }

        public void SetWaitTimeMs(double value, int highlight = 0)
        {
            waitTimeLabel.Text = $"WAIT:{value:F1}";
            waitTimeLabel.Color = GetColor(highlight);
        }

        /// <summary>
        /// The sign alone picks the colour: 1 gives green, -1 gives orange, 0 gives white.
        /// </summary>
        Color GetColor(int highlight)
        {
            if (highlight > 0) return Colors.Green;
            if (highlight < 0) return Colors.Orange;
            return Colors.White;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            float columnCount = 2;
            // Each column is half the width, 120 units at the default size; the 5-unit inset at
            // top and bottom keeps the text off the rounded corners.
            mainThreadLabel.Width = Width / columnCount;
            mainThreadLabel.Height = Height;
            mainThreadLabel.Left = 0;
            mainThreadLabel.Top = 5;

            renderThreadLabel.Width = Width / columnCount;
            renderThreadLabel.Height = Height;
            renderThreadLabel.Left = 0;
            renderThreadLabel.Bottom = Height - 5;

            gpuLabel.Width = Width / columnCount;
            gpuLabel.Height = Height;
            // Aligning the right edge to Width puts GPU and WAIT in the right column.
            gpuLabel.Right = Width;
            gpuLabel.Top = 5;

            waitTimeLabel.Width = Width / columnCount;
            waitTimeLabel.Height = Height;
            waitTimeLabel.Right = Width;
            waitTimeLabel.Bottom = Height - 5;
        }

        void OnButtonClick()
        {
            isUnlimitedFps = !isUnlimitedFps;
            // The flag flips before it is applied, so the first click turns unlimited frame rate
            // on.
            GraphicsQualityController.SharedInstance.SetUnlimitedFps(isUnlimitedFps);
            SetGreenBorder(isUnlimitedFps);
        }

        void SetGreenBorder(bool value)
        {
            BorderWidth = value ? 4 : 0;
            BorderColor = value ? Color.green : Color.clear;
        }

        /// <summary>
        /// Builds a centred, auto-sizing, white monospaced label; the font is picked for the
        /// starting size, and auto-sizing works between the given minimum and maximum.
        /// </summary>
        UILabel CreateLabel(float fontSize, float fontSizeMin, float FontSizeMax)
        {
            var label = Create<UILabel>(transform);
            label.HorizontalAlignment = TMPro.HorizontalAlignmentOptions.Center;
            label.VerticalAlignment = TMPro.VerticalAlignmentOptions.Geometry;
            label.Color = Colors.White;
            label.FontSize = fontSize;
            label.FontSizeMin = fontSizeMin;
            label.FontSizeMax = FontSizeMax;
            label.Font = Fonts.GetFont((int)label.FontSize, FontTypeFace.Monospaced);
            label.EnableAutoSizing = true;
            label.EnableWordWrapping = false;
            label.OverflowMode = TMPro.TextOverflowModes.Overflow;
            return label;
        }
    }
}
