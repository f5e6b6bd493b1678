/*
 * Filter chip that shows a 48-pixel close icon while selected. Layout places the image at
 * LeftInset and the label after it with Space between, or places the label at LeftInset when there
 * is no image. The cross sits 24 to the right of the trimmed label, centred vertically on it.
 */
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Search
{
    public class FilterButtonExtraCrossView : SearchFilterButtonView
    {
        const float CrossSize = 48;
        const float CrossSpace = 24;
        
        UIImageView close;

        protected override void Initialize()
        {
            base.Initialize();
            
            close = Create<UIImageView>(transform, "close");
            close.Image.Sprite = Resources.Load<Sprite>("Images/Design3/icon-close");
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            Image.Left = LeftInset;
            Label.Left = HasImage ? Image.Right + Space : LeftInset;
            
            close.Active = Selected;
            
            Label.TrimWidth();

            if (Selected)
            {
                close.Width = CrossSize;
                close.Height = CrossSize;
                close.CenterY = label.CenterY;
                close.Left = label.Right + CrossSpace;
            }
        }

        public override void SetPreferredSize()
        {
            base.SetPreferredSize();
            
            if (Selected)
            {
                // Example: a base preferred width of 200 becomes 248 when selected, while an
                // unselected chip keeps the base width and hides the cross.
                Width = Width + CrossSize;
            }

            NeedsLayoutChildren = true;
        }
    }
}
