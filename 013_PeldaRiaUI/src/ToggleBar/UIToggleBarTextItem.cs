/*
 * A toggle bar segment with one centred label. Setting Text trims the label and asks for a new
 * layout. GetContentWidth trims again so that the bar sizes the segment from the current text.
 */
using UnityEngine;

namespace PeldaRia.UI.ToggleBar
{
    /// <summary>
    /// A toggle bar segment showing a text, centred.
    /// </summary>
    public class UIToggleBarTextItem : UIToggleBarItem
    {
        public UILabel Label { get; private set; }

        public string Text
        {
            get => Label.Text;
            set
            {
                Label.Text = value;
                Label.TrimSize();
                NeedsLayoutChildren = true;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            Label = Create<UILabel>(transform, "Label");
            Label.Alignment = TextAnchor.MiddleCenter;
        }

        public override float GetContentWidth()
        {
            // Trimming here as well means text set straight through Label is measured too.
            Label.TrimSize();
            return Label.Width;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            Label.Center = Size / 2f;
        }
    }
}
