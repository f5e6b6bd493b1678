/*
 * Base for side-menu buttons that switch label and icon between resting and hover colours and
 * carry a selection flag, a screen address and a placement group. Initialize subscribes
 * HoverChanged to hover-state changes and clears the background, and Start then applies the
 * resting colours once. Setting Selected to a new value calls SelectionChanged for subclasses to
 * react. While a button is selected, hover changes leave its colours alone.
 */
using JetBrains.Annotations;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Navigation;
using Sydenor.Backend.ContentProvider;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.ContentMenu.Buttons
{
    public abstract class BaseContentMenuButton : SimpleButton, INavigationTargetView
    {
        private bool isSelected;

        /// <summary>
        /// Optional view for subclasses to show the selected state; it may be null.
        /// </summary>
        [CanBeNull] protected UIView SelectionView { get; set; }

        protected virtual Color DefaultTextColor => Colors.Design3.Button.Accent.Text.Inactive;
        protected virtual Color DefaultIconColor => Colors.Design3.Button.Accent.Icon.Inactive;
        protected virtual Color HoverTextColor => Colors.Design3.Text.Default;
        protected virtual Color HoverIconColor => Colors.Design3.Text.Default;
        protected virtual Color SelectTextColor => Colors.Design3.Text.Default;
        protected virtual Color SelectBackgroundColor => Colors.Design3.Text.Default;
        
        public virtual float PreferredHeight=> 90;

        public bool Selected
        {
            get => isSelected;
            set
            {
                // Assigning the current value does nothing, so SelectionChanged runs only on real
                // changes.
                if (isSelected == value)
                    return;
                
                isSelected = value;
                SelectionChanged();
            }
        }

        public IScreenAddress Address { get; set; }
        
        public ContentMenuOrder Order { get; set; }

        protected override void Initialize()
        {
            base.Initialize();
            this.HoverColors(true).OnHoverStateChanged += HoverChanged;
            BackgroundColor = Colors.Clear;
            AddComponent<MouseOverPointer>();
        }

        protected override void Start()
        {
            base.Start();
            // Paints the resting colours before any hover event has arrived.
            HoverChanged(false);
        }

        protected virtual void SelectionChanged()
        {
        }

        public virtual void HoverChanged(bool hoverActive)
        {
            // A selected button ignores hover so its selection colours are not overwritten.
            if (Selected)
                return;
            
            // Checks the label field, so a button with no label skips recolouring.
            if (label != null)
                Label.Color = hoverActive ? HoverTextColor : DefaultTextColor;

            if (HasImage)
                Image.Color = hoverActive ? HoverIconColor : DefaultIconColor;
        }

        public virtual UIView NavigationTarget => this;
    }
}
