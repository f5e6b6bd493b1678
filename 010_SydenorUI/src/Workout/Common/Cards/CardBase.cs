/*
 * Gives cards a canvas background and an optional translucent placeholder overlay. Setting
 * IsPlaceholder creates the overlay on first use, tints it by PlaceholderColorCoefficient, puts it
 * in front and requests layout, where LayoutChildren stretches it over the whole card. The same
 * setter disables any MouseOverPointer and SelectableCard while the overlay shows.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Workout.Common.Cards
{
    public abstract class CardBase : UIView
    {
        private static readonly Color PlaceholderColor = Colors.Design3.Background.Canvas;

        private UIView placeholder;
        
        /// <summary>
        /// The overlay's alpha is 1 minus 0.15 per unit, clamped to 0..1: 0 gives 1.0, 2 gives 0.7
        /// and 7 gives 0. It is read only when IsPlaceholder is set to true.
        /// </summary>
        public float PlaceholderColorCoefficient { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Design3.Background.Canvas;
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (placeholder != null)
            {
                placeholder.Size = Size;
                placeholder.Position = Vector2.zero;
            }
        }

        public bool IsPlaceholder
        {
            get => placeholder != null && placeholder.Active;
            protected set
            {
                if (value)
                {
                    if (placeholder == null)
                    {
                        CreatePlaceholder();
                    }
                    
                    var color = PlaceholderColor;
                    color.a = Mathf.Clamp01(1.0f - PlaceholderColorCoefficient * 0.15f);
                    placeholder.BackgroundColor = color;
                    
                    placeholder.Active = true;
                    // As the last sibling, the overlay draws on top of the card's other children.
                    placeholder.SetAsLastSibling();
                    NeedsLayoutChildren = true;
                }
                else if (placeholder != null)
                {
                    placeholder.Active = false;
                }
                
                // This runs for true and false alike, so hover and selection come back when the
                // placeholder is cleared, even if no overlay was ever created.
                var mouseOverPointer = GetComponent<MouseOverPointer>();

                if (mouseOverPointer != null)
                {
                    mouseOverPointer.enabled = !value;
                }
                
                var selectableCard = GetComponent<SelectableCard>();
                if (selectableCard != null)
                {
                    selectableCard.enabled = !value;
                }
            }
        }
        
        private void CreatePlaceholder()
        {
            placeholder = UIRect.Create<UIView>(transform, "placeholder");
            placeholder.BackgroundColor = Colors.Design3.Background.Canvas;
            
            placeholder.Active = false;
        }
    }
}
