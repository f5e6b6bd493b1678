/*
 * A round menu icon button that keeps a selected state and sets icon and backdrop colours for its
 * selected, hovered and idle states. Initialize builds a pill backdrop behind the icon and hooks
 * hover events to HoverChanged. Both the Selected setter and HoverChanged write the icon colour
 * and that backdrop, and selection wins, so hover never changes a selected button. The backdrop is
 * also the navigation target, and LayoutChildren keeps the icon and backdrop centred.
 */
using PeldaRia.UI;
using Sydenor.Backend.ContentProvider;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Navigation;

namespace Sydenor.UI.UserProfile.AvatarSetup
{
    public class ContentMenuButton : SimpleButton, INavigationTargetView
    {
        // -- [colors] --
        private UnityEngine.Color DefaultIconColor => Colors.Design3.Button.Accent.Icon.Inactive;
        private UnityEngine.Color HoverIconColor => Colors.Design3.Text.Default;
        private UnityEngine.Color SelectBackgroundColor => Colors.Design3.Text.Default;
        private UnityEngine.Color HoverBackgroundColor => Colors.Design3.Background.Subtle;
        private UnityEngine.Color SelectIconColor => Colors.Design3.Button.Accent.Icon.Default;
        
        // -- [components] --
        public IScreenAddress Address { get; set; }

        /// <summary>
        /// Backing field for Selected; it is false until set, so a new button starts unselected.
        /// </summary>
        private bool isSelected;
        
        private UIView SelectionView { get; set; }
        public UIView NavigationTarget => SelectionView;
        public bool Selected
        {
            get => isSelected;
            set
            {
                // Setting the same value does nothing, so repeated assignments don't reapply
                // colours or hide a hover backdrop that is showing.
                if (isSelected == value)
                {
                    return;
                }
                isSelected = value;
                SelectionChanged();
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.HoverColors(true).OnHoverStateChanged += HoverChanged;
            BackgroundColor = Colors.Clear;
            AddComponent<MouseOverPointer>();
            // The backdrop must exist before the SelectionChanged call below, which uses it
            // without a null check; that call applies the initial unselected look.
            SelectionView = CreateSelectionView();
            Image.Size = new UnityEngine.Vector2(40,40);
            SelectionChanged();
        }

        protected override void Start()
        {
            base.Start();
            // Resets the icon to its idle colour once the button starts, unless it is already
            // selected.
            HoverChanged(false);
        }
        
        // selected
        private void SelectionChanged()
        {
            SelectionView.Active = Selected;
            SelectionView.BackgroundColor = SelectBackgroundColor;
            if (HasImage)
            {
                Image.Color = Selected ? SelectIconColor : DefaultIconColor;    
            }
        }
        
        // hovered
        public void HoverChanged(bool hoverActive)
        {
            // A selected button keeps its selection colours; hover only affects idle buttons.
            if (Selected)
            {
                return;
            }
            
            if (HasImage)
            {
                Image.Color = hoverActive ? HoverIconColor : DefaultIconColor;
            } 
            
            if (SelectionView == null || Selected)
            {
                return;
            }
            // Hovering reuses the selection backdrop in the subtler hover colour; SelectionChanged
            // puts the select colour back once the button is selected.
            SelectionView.Active = hoverActive;
            SelectionView.BackgroundColor = HoverBackgroundColor;
            if (SelectionView == null || Selected)
            {
                return;
            }
            SelectionView.Active = hoverActive;
            SelectionView.BackgroundColor = HoverBackgroundColor;
            
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            Image.Center = Size * 0.5f;
            SelectionView.Center = Image.Center;
        }
        
        // helpers
        private UIView CreateSelectionView()
        {
            var selectionView = Create<UIView>(transform, "selectionView");
            selectionView.Size = new UnityEngine.Vector2(72, 48);
            selectionView.BackgroundColor = SelectBackgroundColor;
            selectionView.SetCornerRadius(float.MaxValue);
            selectionView.Active = false;
            // Made the first child of the button's transform, so Unity UI draws it beneath the
            // icon.
            selectionView.SetAsFirstSibling();
            return selectionView;
        }
        
    }
}
