/*
 * Draws a single row made of an icon followed by maxRank round dots, of which the first rank dots
 * are filled. Set picks the icon, rebuilds the dot views and requests a layout. LayoutChildren
 * places the icon at the origin and the dots to its right, vertically centred on it. TrimSize runs
 * that layout and then sizes the view to end at the last dot. The size and spacing properties are
 * read during layout, but a dot's corner radius is fixed from DotSize when the dot is created.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.NewContent.Tiles
{
    public class PhysicalPropertyRankView : UIRect
    {
        private const string WeightIconPath = "Images/Design3/icon-weight";
        private const string AeroIconPath = "Images/Design3/icon-drafting";
        private const float DefaultIconSpacing = 16f;     //Between icon and first dot
        private const float DefaultDotSpacing = 6f;       //Between dots
        
        private static readonly Vector2 DefaultIconSize = new Vector2(20, 20);
        private static readonly Vector2 DefaultDotSize = new Vector2(10, 10);
        private static readonly Color DefaultInactiveDotColor = Colors.Design3.NonContextual.ElectricIndigo.Subtle;
        
        public Vector2 IconSize { get; set; } = DefaultIconSize;
        public Vector2 DotSize { get; set; } = DefaultDotSize;

        public float IconSpacing { get; set; } = DefaultIconSpacing;
        public float DotSpacing { get; set; } = DefaultDotSpacing;
        public Color InactiveDotColor { get; set; } = DefaultInactiveDotColor;

        protected UIImage icon;
        protected readonly List<UIView> dots = new List<UIView>();

        protected override void Initialize()
        {
            base.Initialize();

            icon = Create<UIImage>(transform);
            icon.name = nameof(icon);
        }

        public void Set(Type type, int maxRank, int rank)
        {
            // A rank above the maximum is logged and clamped. A rank of zero or below simply
            // leaves every dot inactive, and a maxRank of zero leaves only the icon.
            if (rank > maxRank)
            {
                log.Info($"Rank is higher than Max. rank: {rank}, maxRank: {maxRank}");
                rank = maxRank;
            }
            
            // Any type other than Weight gets the aero icon.
            icon.Sprite = Resources.Load<Sprite>(type == Type.Weight ? WeightIconPath : AeroIconPath);
            // The old dot views are destroyed before new ones are made, so calling Set again does
            // not pile up dots.
            ClearDots();

            for (int i = 1; i <= maxRank; i++)
            {
                // For example, maxRank 10 and rank 4 give four filled dots followed by six in
                // InactiveDotColor.
                CreateDot(i <= rank); 
            }
            
            NeedsLayoutChildren = true;
        }
        
        private void ClearDots()
        {
            foreach(var dot in dots)
            {
                Object.Destroy(dot.gameObject);
            }
            dots.Clear();
        }

        private void CreateDot(bool filled)
        {
            UIView dot = Create<UIView>(transform);
            dot.SetCornerRadius(DotSize.x / 2);
            dot.BackgroundColor = filled ? Colors.Design3.NonContextual.ElectricIndigo.Default : InactiveDotColor;
            dots.Add(dot);
        }

        public virtual void TrimSize()
        {
            LayoutChildren();

            Height = IconSize.y;
            // The width ends at the last dot's right edge. With no dots it falls back to
            // IconSize.y, which is the icon height rather than its width.
            Width = dots.Count > 0 ? dots.Last().Right : IconSize.y;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            icon.Size = IconSize;
            icon.Left = 0;
            icon.Top = 0;

            // With the garage tile's settings (32-unit icon, 26-unit icon spacing, 16-unit dots,
            // 10-unit dot spacing), the first dot starts at 58 and the tenth at 58 + 9 × 26 = 292.
            // That row ends at 308, which TrimSize uses as its width.
            float left = icon.Right + IconSpacing;
            
            foreach (UIView dot in dots)
            {
                dot.Size = DotSize;
                dot.CenterY = icon.CenterY;
                dot.Left = left;
                left = dot.Right + DotSpacing;
            }
        }
    }
}
