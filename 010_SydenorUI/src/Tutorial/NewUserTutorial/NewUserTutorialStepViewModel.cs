/*
 * Settings for a single tutorial step: the highlighted view, the overlay look, text, pointer
 * location and scroll/skip behavior. Glow size defaults to 100 and the highlight outset to 75 on
 * both axes.
 */
using System;
using System.Collections.Generic;
using Sydenor.UI.UIToolkit.Common;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Tutorial.NewUserTutorial
{
    public class NewUserTutorialStepViewModel
    {
        public int HighlightGlowSize { get; set; } = 100;

        public OverlayStyle OverlayStyle { get; set; }

        public Vector2 HighlightOutset { get; set; } = new(75, 75);

        /// <summary>
        /// Returns both the view and the visual element to highlight, evaluated when the step is
        /// shown.
        /// </summary>
        public Func<(UIView Uiview, VisualElement VisualElement)> GetHighlightedView { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string BackgroundImagePath { get; set; }

        public PointerLocation PointerLocation { get; set; }

        public bool ScrollToHighlightedView { get; set; }

        /// <summary>
        /// When set, the step is meant to be skipped if its highlighted view is not visible.
        /// </summary>
        public bool SkipWhenHighlightedViewIsNotVisible { get; set; }

        /// <summary>
        /// Only code in the same assembly can set this.
        /// </summary>
        public int? CornerRadiusOverride { get; internal set; }

        public readonly List<HideView> Hide = new();
        
        public string Name { get; set; }
    }
}
