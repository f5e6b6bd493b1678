/*
 * Header row for a filter panel. It shows an uppercase title on the left and, optionally, one
 * extra element on the right. Set fixes the text and the row height; layout then places the
 * element at the right edge and centres both vertically.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Search.FilterPanel
{
    public class FilterPanelHeaderView : UIRect
    {
        private UILabel title;

        public UIRect NextToTitleItem { get; private set; }

        /// <summary>
        /// Null when there is no side element. Otherwise it is that element's Button component, if
        /// it has one.
        /// </summary>
        public Button NavigableItem => NextToTitleItem?.GetComponent<Button>();

        protected override void Initialize()
        {
            base.Initialize();
            title = LabelFactory.Design3.Create(transform, "title", LabelStyles.Uppercase20, Colors.White);
            title.OverflowMode = TextOverflowModes.Ellipsis;
            title.VerticalAlignment = VerticalAlignmentOptions.Top;
        }

        /// <summary>
        /// Example: a title 30 high with a 48-high element gives a row height of 48, and both are
        /// centred at 24. Passing null keeps the row as tall as the title.
        /// </summary>
        public void Set(string newTitle, UIRect newNextToTitleItem)
        {
            title.Text = newTitle;
            title.TrimSize();
            NeedsLayoutChildren = true;
            if (newNextToTitleItem == null)
            {
                Height = title.Height;
                return;
            }

            NextToTitleItem = newNextToTitleItem;
            // Reparenting the element makes the header lay it out.
            NextToTitleItem.Parent = transform;

            Height = Mathf.Max(NextToTitleItem.Height, title.Height);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            title.Left = 0;

            // Without a side element the title keeps only its left placement and is not centred.
            if (NextToTitleItem == null)
            {
                return;
            }
            
            NextToTitleItem.Right = Width;
            title.CenterY = Height / 2;
            NextToTitleItem.CenterY = Height / 2;
        }
    }
}
