/*
 * Progress bar with a floating label panel above it and optional stage images along it. Subclasses
 * fill stageImages and stagePositions in matching order. LayoutChildren puts the bar at the bottom
 * at full width and centers each stage image at its fractional position. It then centers the panel
 * over the fill point, pulling it back wherever it would overhang either end of the bar by more
 * than 12 units.
 */
using System;
using System.Collections.Generic;
using Sydenor.UI.Common.Factories;
using PeldaRia.UI;
using Sydenor.UI.Common.Consts;
using UnityEngine;
using Sydenor.UI.Common.Styles;

namespace Sydenor.UI.Common.Progress
{
    public abstract class StagesProgressView: UIRect
    {
        private const string BackgroundGradientPath = "Images/Design3/Common/Progress/background-gradient";
        protected readonly List<UICachedImageView> stageImages = new List<UICachedImageView>();
        /// <summary>
        /// Fractions of the bar's width, one per entry in stageImages at the same index.
        /// </summary>
        protected readonly List<float> stagePositions = new List<float>(); 
        private UIProgressBar progressBar;
        private ProgressPanelView progressPanel;

        /// <summary>
        /// Clamped to 0..1. Reads return 0, and writes are ignored, until Initialize has created
        /// the bar.
        /// </summary>
        public float Value
        {
            get => progressBar==null ? 0 : progressBar.Value; 
            set
            {
                if (progressBar == null) return;
                progressBar.Value = Mathf.Clamp01(value);
            }
        }

        public float ProgressCenterY => progressBar==null? 0: progressBar.CenterY;

        protected override void Initialize()
        {
            base.Initialize();
            
            progressBar = ProgressBarFactory.Create(transform);
            progressBar.BackgroundColor = Colors.Design3.Background.Inset;
            progressBar.FillView.BackgroundColor = Colors.White;
            progressBar.FillView.BackgroundSprite = Resources.Load<Sprite>(BackgroundGradientPath);
            progressBar.MaskChildren = true;

            progressPanel = Create<ProgressPanelView>(transform);
            progressPanel.name = "progressPanel";

        }

        /// <summary>
        /// Both lists are cleared together so they stay paired for LayoutStages.
        /// </summary>
        public void ClearStages()
        {
            foreach (var stageImage in stageImages)
            {
                Destroy(stageImage.gameObject);
            }
            
            stageImages.Clear();
            stagePositions.Clear();
        }

        public void SetProgressText(string progress)
        {
            progressPanel.Set(progress);
        }

        public void HideProgressPanel()
        {
            progressPanel.Hidden = true;
        }

        /// <summary>
        /// The view's height is the bar, plus the panel after TrimSize, plus the 12-unit gap
        /// between them.
        /// </summary>
        public void SetPreferredHeight(float progressBarHeight)
        {
            progressBar.Height = progressBarHeight;
            progressBar.SetCornerRadius(progressBarHeight / 2);
            
            progressPanel.TrimSize();
            
            Height = progressBarHeight + progressPanel.Height + 12;
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            progressBar.Bottom = Height;
            progressBar.Width = Width;
            
            LayoutStages();
            
            progressPanel.Bottom = progressBar.Top - 12;
            progressPanel.CenterX = progressBar.Left + progressBar.Value * progressBar.Width;
            
            // Example: for a bar from 0 to 300 at Value 0, a 124-wide panel starts with Left -62.
            // It is moved to -12, giving an offset of 50, and SetPointerOffset puts the pointer at
            // 62 - 50 = 12 into the panel, at x 0, the fill point.
            var horizontalOffset = 0.0f;
            if (progressPanel.Left < progressBar.Left - 12)
            {
                var newLeft = Mathf.Max(progressPanel.Left, progressBar.Left - 12);
                horizontalOffset = newLeft - progressPanel.Left;
                progressPanel.Left = newLeft;
            }

            // Mirror case: at Value 1 the same panel starts at 238 and its right edge, 362, passes
            // 312, so Left becomes 188 and the offset is -50.
            if (progressPanel.Left + progressPanel.Width > progressBar.Left + progressBar.Width + 12)
            {
                var newLeft = Mathf.Min(progressPanel.Left, progressBar.Left + progressBar.Width + 12 - progressPanel.Width);
                horizontalOffset = newLeft - progressPanel.Left;
                progressPanel.Left = newLeft;
            }
            
            progressPanel.SetPointerOffset(horizontalOffset);
            
        }

        private void LayoutStages()
        {
            // Stage positions are not applied at all while the two lists differ in length.
            if (stagePositions.Count != stageImages.Count) return;
            
            for (var i = 0; i < stageImages.Count; i++)
            {
                stageImages[i].CenterY = progressBar.CenterY;
                stageImages[i].CenterX = progressBar.Left + progressBar.Width * stagePositions[i];
            }
        }
    }
}
