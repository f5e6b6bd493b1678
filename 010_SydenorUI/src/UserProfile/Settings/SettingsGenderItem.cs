/*
 * Lets the user edit the gender setting with a two-entry dropdown of localized male and female
 * labels, which stays hidden until editing starts. StartEdit swaps the read-only value label and
 * edit icon for the dropdown and save button, and records this item as the one being edited.
 * SaveChanges passes the chosen index to the change action, copies its text into the value label
 * and calls EndEdit, which restores the read-only state. On tvOS, focus moving anywhere outside
 * the item, its dropdown, its save button or the dropdown entries deselects it.
 */
using Sydenor.Backend.User;
using Sydenor.UI.Common.Factories;
using PeldaRia.UI;
using PeldaRia.UI.Dropdown;
using UnityEngine;
using UnityEngine.EventSystems;
using I18n = Sydenor.Backend.Translation.I18n;

namespace Sydenor.UI.UserProfile.Settings
{
    public class SettingsGenderItem : SettingsItem
    {
        public UIDropdown Dropdown;
        private UIView borderView;

        protected override void Initialize()
        {
            base.Initialize();
            
            // Entry order sets the index passed to changeValueAction on save: 0 is the male label
            // and 1 is the female label.
            Dropdown = DropdownFactory.Workouts.Create(transform, "Dropdown", ButtonSize.Plain);
            Dropdown.AddItem(I18n.Other.Get("userProfileGenderMale", true));
            Dropdown.AddItem(I18n.Other.Get("userProfileGenderFemale", true));
            Dropdown.Hidden = true;
            
            // The bordered overlay is parented to the opened item list and ignores raycasts, so it
            // draws an outline without blocking clicks on the entries.
            borderView = UIRect.Create<UIView>(Dropdown.ItemsView.transform, "borderView");
            borderView.CornerRadius = 12 * Vector4.one;
            borderView.ImageComponent.maskable = false;
            borderView.RaycastTarget = false;
            borderView.BorderWidth = 1;
            borderView.BorderColor = Common.Consts.Colors.Workouts.White24;
        }

        protected override void CheckForDeselectOnTvOS()
        {
            // Deselects only when focus is on none of the item itself, the dropdown, the save
            // button or any dropdown entry; selecting an entry inside the open list must not end
            // the edit.
            if (EventSystem.current.currentSelectedGameObject != Dropdown.gameObject &&
                EventSystem.current.currentSelectedGameObject != SaveButton.gameObject &&
                EventSystem.current.currentSelectedGameObject != gameObject &&
                !IsAnyOfDropdownSelected())
            {
                OnDeselect(null);
            }
        }

        private bool IsAnyOfDropdownSelected()
        {
            for (int i = 0; i < Dropdown.ItemCount; i++)
            {   
                if (Dropdown.GetItem(i).gameObject == EventSystem.current.currentSelectedGameObject)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void StartEdit()
        {
            valueLabel.Hidden = true;
            editIcon.Hidden = true;
            SaveButton.Hidden = false;
            Dropdown.Hidden = false;
            
            // Only one item edits at a time: a different item still recorded as being edited is
            // closed first, and then this item takes its place.
            if (currentlyEditedSettingsItem && currentlyEditedSettingsItem != this)
            {
                currentlyEditedSettingsItem.EndEdit();
            }
            currentlyEditedSettingsItem = this;
            
            // Seeds the dropdown with the currently displayed value before opening the list.
            Dropdown.Text = valueLabel.Text;
            Dropdown.ShowItems();
            
            editing = true;
        }

        public override void EndEdit()
        {
            SaveButton.Hidden = true;
            Dropdown.Hidden = true;
            valueLabel.Hidden = false;
            editIcon.Hidden = false;
            editing = false;
            if (currentlyEditedSettingsItem == this)
            {
                currentlyEditedSettingsItem = null;
            }
        }

        public override void SaveChanges()
        {
            // With no selection (a negative index) nothing is saved and the item stays in edit
            // mode.
            if (Dropdown.SelectedIndex >= 0)
            {
                changeValueAction.Invoke(Dropdown.SelectedIndex);
                var text = Dropdown.GetItem(Dropdown.SelectedIndex).Text;
                Dropdown.Text = text;
                SetValue(text);
                EndEdit();
            }
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            Dropdown.Width = 151;
            Dropdown.Height = 56;
            Dropdown.Left = titleColumnWidth + 20;
            Dropdown.CenterY = Height / 2;

            borderView.Size = Dropdown.ItemsView.Size;
            borderView.Position = Vector2.zero;
            
            // The item list has no measured width yet, so layout is requested again to resize the
            // border once it does.
            if (Dropdown.ItemsView.Width == 0)
            {
                NeedsLayoutChildren = true;
            }
        }
    }
}
