/*
 * Shows a physical property as an icon followed by a row of dots, one per rank step, with the dots
 * up to the current rank filled. Set picks the icon, rebuilds the dot list and asks for a layout.
 * LayoutChildren then places the icon at the top-left with the dots to its right, and TrimSize
 * shrinks the view to fit that row.
 */
using System.Collections.Generic;
using Sydenor;
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;
using System.Linq;

namespace Sydenor.UI.UserProfile.AvatarSetup
{
    public class PhysicalPropertyRankView : UIRect
    {
        private const string WeightIconPath = "Images/Design3/icon-weight";
        private const string AeroIconPath = "Images/Design3/icon-drafting";
        
        private static readonly UnityEngine.Vector2 DefaultIconSize = new UnityEngine.Vector2(20,20);
        private static readonly UnityEngine.Vector2 DefaultDotSize = new UnityEngine.Vector2(10,10);
        private static readonly UnityEngine.Color DefaultInactiveDotColor = Colors.Design3.NonContextual.ElectricIndigo.Subtle;
        private const float DefaultIconSpacing = 16f;
        private const float DefaultDotSpacing = 6f;

        public UnityEngine.Vector2 IconSize { get; set; } = DefaultIconSize;
        public UnityEngine.Vector2 DotSize { get; set; } = DefaultDotSize;
        public float IconSpacing { get; set; } = DefaultIconSpacing;
        public float DotSpacing { get; set; } = DefaultDotSpacing;
        public UnityEngine.Color InactiveDotColor { get; set; } = DefaultInactiveDotColor;

        protected UIImage icon;
        protected readonly List<UIView> dots = new List<UIView>();
        
        protected override void Initialize()
        {
            base.Initialize();
            icon = Create<UIImage>(transform);
            icon.name = "icon";
        }

        public void Set(PhysicalPropertyType type, int maxRank, int rank)
        {
            // A rank above maxRank is logged and clamped, so at most maxRank dots are filled.
            if (rank > maxRank)
            {
                log.Info($"Rank is higher than Max. rank: {rank}, maxRank: {maxRank}");
                rank = maxRank;
            }

            // Weight gets the weight icon; every other property type gets the drafting icon.
            icon.Sprite = UnityEngine.Resources.Load<Sprite>(type == PhysicalPropertyType.Weight ? WeightIconPath : AeroIconPath);
            
            ClearDots();
            // Dots are numbered from 1, so with maxRank 5 and rank 3, dots 1 to 3 are filled and
            // dots 4 and 5 use InactiveDotColor; a maxRank of 0 or less leaves no dots.
            for (int i = 1; i <= maxRank; i++)
            {
                CreateDot(i <= rank);
            }

            NeedsLayoutChildren = true;
        }

        private void ClearDots()
        {
            foreach (var dot in dots)
            {
                Destroy(dot.gameObject);
            }
            dots.Clear();
        }

        private void CreateDot(bool filled)
        {
            var dot = global::PeldaRia.UI.UIRect.Create<UIView>(transform);
            // Half the width turns a square dot into a circle; the radius comes from DotSize when
            // the dot is made, while the size itself is set later in LayoutChildren.
            dot.SetCornerRadius(DotSize.x / 2f);
            dot.BackgroundColor = filled
                ? Colors.Design3.NonContextual.ElectricIndigo.Default
                : InactiveDotColor;
            dots.Add(dot);
        }

        public virtual void TrimSize()
        {
            // Layout runs first so the last dot's Right is current. With the defaults (20 px icon,
            // 16 spacing, 10 px dots, 6 spacing), three dots span 36–46, 52–62 and 68–78, so the
            // width is 78.
            LayoutChildren();
            Height = IconSize.y;
            Width = dots.Count > 0 ? dots.Last().Right : IconSize.y;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            icon.Size = IconSize;
            icon.Left = 0;
            icon.Top = 0;

            float xPos = icon.Right + IconSpacing;
            foreach (var dot in dots)
            {
                dot.Size = DotSize;
                dot.CenterY = icon.CenterY;
                dot.Left = xPos;
                xPos = dot.Right + DotSpacing;
            }
        }
    }
}
