/*
 * Holds what one dashboard tutorial step shows: a title, a description, display flags, and an
 * optional callback that, given a screen, returns the view to highlight as a pair of a legacy rect
 * and a toolkit element.
 */
using System;
using Sydenor.UI.Common.ScreenSystem;
using PeldaRia.UI;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.DashboardTutorial
{
    public abstract class DashboardTutorialStep
    {
        /// <summary>
        /// Nullable
		/// Either Element or Legacy views should be defined
        /// </summary>
        public Func<IScreen, TargetView> GetHighlightedView { get; set; }
        public bool ScrollToHighlightedView { get; set; }
        public bool SkipWhenHighlightedViewIsNotVisible { get; set; }
        public bool ExtendedOutline { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Protected, so a step can only be created through a subclass.
        /// </summary>
        protected DashboardTutorialStep()
        {
        }

        public readonly struct TargetView
        {
            public UIRect Legacy { get; }
            public VisualElement Element { get; }
            
            /// <summary>
            /// True when both references are null, which is what a lookup callback produces when
            /// the screen has no toolkit root.
            /// </summary>
            public bool IsEmpty => Legacy == null && Element == null;
            
            public TargetView(UIRect legacy, VisualElement element)
            {
                Legacy = legacy;
                Element = element;
            }
        }
    }
}
