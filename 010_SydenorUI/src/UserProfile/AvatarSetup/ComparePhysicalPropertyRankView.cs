/*
 * Extends the dot rank row with a property name and a numeric value, and recolours the dots
 * between the current and compared ranks to show gain or loss. The preview screen reads LabelWidth
 * to align its two rows, sets IconSpacing, calls Set, and then trims and positions the view.
 */
using System;
using System.Linq;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.NewContent.Tiles;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;
using Type = Sydenor.UI.NewContent.Tiles.Type;

namespace Sydenor.UI.UserProfile.AvatarSetup
{
    public class ComparePhysicalPropertyRankView : PhysicalPropertyRankView
    {
        private UILabel propertyLabel;
        private UILabel valueLabel;
        
        /// <summary>
        /// Reading this trims the property label, so the width matches its current text. It must
        /// therefore be read after Set has assigned that text.
        /// </summary>
        public float LabelWidth
        {
            get
            {
                propertyLabel.TrimWidth();
                return propertyLabel.Width;
            }
        }
        
        protected override void Initialize()
        {
            base.Initialize();
            
            propertyLabel = LabelFactory.Design3.Create(transform, nameof(propertyLabel), LabelStyles.Text20, Colors.Design3.Text.Default);
            valueLabel = LabelFactory.Design3.Create(transform, nameof(valueLabel), LabelStyles.Text20, Colors.Design3.Text.Default);
        }

        public void Set(Type type, int maxRank, int rank, int compareToRank)
        {
            propertyLabel.Text = I18n.Get(type == Type.Weight ? "GarageWeightLabel" : "GarageAeroLabel");
            // The value shows the compared rank back on the ×10 scale, so a compareToRank of 7
            // displays as "70".
            valueLabel.Text = $"{compareToRank * 10}";
            
            // The base Set draws the rank dots, and the recolouring below applies to the dots it
            // leaves.
            Set((PhysicalPropertyType)type, maxRank, rank);
            
            valueLabel.Color = Colors.Design3.Text.Default;
            // With rank 4 and compareToRank 7, dots at indices 4 to 6 turn positive. With rank 7
            // and compareToRank 4, the same dots turn negative. Equal ranks leave the dots and the
            // default value colour unchanged.
            if (compareToRank > rank)
            {
                dots.Skip(rank).Take(compareToRank - rank).ForEach(d => d.BackgroundColor = Colors.Design3.Icon.Positive);
                valueLabel.Color = Colors.Design3.Icon.Positive;
            }
            else if (compareToRank < rank)
            {
                dots.Skip(compareToRank).Take(rank - compareToRank).ForEach(d => d.BackgroundColor = Colors.Design3.Icon.Negative);
                valueLabel.Color = Colors.Design3.Icon.Negative;
            }
        }
        
        public override void TrimSize()
        {
            // The property label is trimmed first so its width is current when the base TrimSize
            // runs.
            propertyLabel.TrimWidth();
            base.TrimSize();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            propertyLabel.TrimSize();
            
            propertyLabel.Left = icon.Right + 12;
            propertyLabel.CenterY = icon.CenterY;
            
            valueLabel.TrimSize();

            // Without dots, the value label is sized but left unpositioned.
            if (dots.IsNullOrEmpty()) return;
            
            // The value sits 32 to the right of the last dot, vertically centred on the icon like
            // the property label.
            valueLabel.Left = dots.Last().Right + 32;
            valueLabel.CenterY = icon.CenterY;
        }
    }
}
