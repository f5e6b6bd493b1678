/*
 * Base class for one settings tab: it keeps the controller given to Init, opens dropdown lists
 * placed under a button, and turns hover and focus on a setting item into OnItemSelected calls.
 * Subclasses override InitOnHoverHints, which Init calls after storing the controller, and call
 * OnItemHover for each item. A flag kept while a dropdown is open stops pointer hover from
 * changing the selection in the meantime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.Backend.Settings;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Settings {
    public abstract class SettingsSection : UitkTemplateScript {
        private const int DropdownWidth = 360;

        /// <summary>
        /// Row height passed to each dropdown; subclasses may change it.
        /// </summary>
        protected int DropdownOptionHeight { get; set; } = 88;

        public Action UpdateNavigation { get; set; }
        public Action<VisualElement, SettingsType> OnItemSelected { get; set; }

        protected SettingsSection( VisualElement root ) : base( root ) { }

        public virtual void Init( SettingsController controller ) {
            this.controller = controller;
            InitOnHoverHints();
        }

        protected virtual void InitOnHoverHints() { }

        protected void ShowDropdown( Button button, IReadOnlyCollection<string> items, int selectedIndex, Action<int> onSelect,
            Func<int, string> getButtonText = null, string analyticsName = null ) {
            // The same dropdown with no option images.
            ShowDropdown( button, items, null, selectedIndex, onSelect, getButtonText, analyticsName );
        }

        protected void ShowDropdown( Button button, IReadOnlyCollection<string> items, IReadOnlyCollection<string> optionImages, int selectedIndex,
            Action<int> onSelect, Func<int, string> getButtonText = null, string analyticsName = null ) {
            DropdownList dropdownList = new( button, items, selectedIndex, DropdownWidth, DropdownOptionHeight, optionImages, analyticsName ) {
                PlacementOffset = new Vector2( -Mathf.Abs( DropdownWidth - button.resolvedStyle.width ) / 2, 32 ),
                OnSelect = i => {
                    // The caller's handler runs first; then the button text becomes the
                    // getButtonText result or the chosen item in upper case.
                    onSelect( i );
                    button.text = getButtonText != null ? getButtonText( i ) : items.ElementAt( i ).ToUpper();
                }
            };

            // Set before the list opens; the close callback clears it along with the toggled
            // class.
            dropdownOpened = true;
            ParentScreen.ShowDropdown( dropdownList, () => {
                button.EnableInClassList( "toggled", false );
                dropdownOpened = false;
            } );
            button.EnableInClassList( "toggled", true );
        }

        protected void OnItemHover( VisualElement item, SettingsType settingsType ) {
            item.AddManipulator( new HoverManipulator {
                OnEnter = () => {
                    if ( dropdownOpened ) {
                        return;
                    }

                    OnItemSelected?.Invoke( item, settingsType );
                }
            } );

            // Registered for the trickle-down phase, so focus landing on the item or on any child
            // selects it, even while a dropdown is open.
            item.RegisterCallback<FocusInEvent>( _ => OnItemSelected?.Invoke( item, settingsType ), TrickleDown.TrickleDown );
        }

        protected SettingsController controller;
        private bool dropdownOpened = false;
    }
}
