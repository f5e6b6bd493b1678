/*
 * Draws a progress bar of equal rounded segments, with the first completedCount in the complete
 * color. Set grows or shrinks a pool of child views to the total, recolors them and flags layout.
 * LayoutChildren splits the width across the segments with gaps between them.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Challenge.Models;
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Tiles.Widgets
{
    public class TileSegmentsView : UIView
    {
        private float? customSpacing;
        private Color colorComplete = Colors.Design3.NonContextual.ElectricIndigo.Default;
        private Color colorIncomplete = Colors.Design3.NonContextual.DeepIndigo.Default;
        
        protected List<UIView> segments = new List<UIView>();
        private const float DefaultHeight = 8f;

        /// <summary>
        /// Views wider than 600 use spacing 8 instead of 4, unless Spacing was set explicitly.
        /// </summary>
        protected bool Large => Width > 600;
        private float DefaultSpacing => Large ? 8 : 4;
        public float Spacing
        {
            get => customSpacing ?? DefaultSpacing;
            set => customSpacing = value;
        }

        private float SegmentCornerRadius => Height / 2;
        
        public void Set(int totalCount, int completedCount)
        {
            while (totalCount > segments.Count)
            {
                segments.Add(Create<UIView>(transform, $"segment_{segments.Count}"));
            }

            // Extra segments leave the list before Destroy, which Unity defers to the end of the
            // frame, so layout never sees them.
            while (totalCount < segments.Count)
            {
                var last = segments.Last();
                segments.Remove(last);
                Destroy(last.gameObject);
            }

            for (var i = 0; i < segments.Count; i++)
            {
                // A completedCount above the total colors all segments complete; zero or negative
                // colors none.
                segments[i].BackgroundColor = i < completedCount ? colorComplete : colorIncomplete;
            }

            NeedsLayoutChildren = true;
        }


        public void Set(IReadOnlyList<ChallengeSegmentItem> challengeSegments)
        {
            var totalCount = challengeSegments.Count;
            // Finished items are counted wherever they sit, but the colors still fill from the
            // left.
            var completedCount = challengeSegments.Count(x => x.Finished);

            Set(totalCount, completedCount);
        }

        public void TrimHeight()
        {
            Height = DefaultHeight;
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            if (segments.Count == 0)
                return;

            var allSpacings = Spacing * (segments.Count - 1);
            // Example: width 300, 5 segments, spacing 4 gives (300 - 16) / 5 = 56.8 each.
            var segmentWidth = (Width - allSpacings) / segments.Count;
            var segmentX = 0f;
            foreach (var view in segments)
            {
                // A radius of half the height rounds each segment's ends fully.
                view.CornerRadius = Vector4.one * SegmentCornerRadius;
                view.Width = segmentWidth;
                view.Height = Height;
                view.Top = 0;
                view.Left = segmentX;
        
                segmentX += segmentWidth + Spacing;
            }
        }
    }
}
