/*
 * Toggle button for a search filter, where each press flips Selected. Every assignment to
 * Selected, even of the same value, applies the Selectable On or Off style, recomputes the
 * preferred size and then invokes SelectionChanged with this view. Subclasses hook in through the
 * virtual Set, Style and SetPreferredSize.
 */
using System;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Search
{
    public class SearchFilterButtonView : SimpleButton
    {
        bool selected;

        public string FilterTag { get; private set; }
        public Action<SearchFilterButtonView> SelectionChanged;
        
        public bool Selected
        {
            get { return selected; }
            set 
            { 
                selected = value; 
                Style();
                SetPreferredSize();

                SelectionChanged?.Invoke(this);
            }
        }

        public virtual void Set(string text, Sprite icon, string filterTag, bool autoLoadIcon = true)
        {
            FilterTag = filterTag;
            Text = text;
            // An explicit icon wins. Otherwise, with autoLoadIcon, one is loaded by filter tag; an
            // empty tag or a missing resource leaves Icon null, which hides the image.
            Icon = icon ? icon : autoLoadIcon ? TryGetIcon(filterTag) : null;
            Image.Hidden = Icon == null;
            
            Style();
        }

        protected override void Initialize()
        {
            base.Initialize();

            Action += () => Selected = !Selected;
            Style();
        }

        protected virtual void Style()
        {
            ButtonFactory.Design3.Style(this,
                selected ? ButtonStyles.Selectable.On : ButtonStyles.Selectable.Off);
            
            NeedsLayoutChildren = true;
        }

        Sprite TryGetIcon(string filterTag)
        {
            if (string.IsNullOrEmpty(filterTag))
            {
                return null;
            }
            
            return Resources.Load<Sprite>($"Images/Design3/Filtering/TagIcons/{filterTag}");
        }
    }
}
