/*
 * Shows one settings row as a clickable button with a title, a value, an edit icon and hidden edit
 * controls, and lets rows marked editable take a number typed by the user. A click on an editable
 * row calls StartEdit, which replaces the value label with the input field and save button.
 * SaveChanges parses and range-checks the text, hands an accepted value to the callback given in
 * SetEditable, and then calls EndEdit to switch back. A static field shared by every instance
 * tracks the row being edited, so starting an edit closes one open elsewhere.
 */
using PeldaRia.Maths;
using PeldaRia.UI;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.UI;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;

namespace Sydenor.UI.UserProfile.Settings
{
    public class SettingsItem : UIButton
    {
        /// <summary>
        /// Every row starts at 976 by 104, so vertically centered children sit at a CenterY of 52
        /// until the size changes.
        /// </summary>
        private const float ReferenceWidth = 976f;
        private const float ReferenceHeight = 104f;

        private const float DefaultTitleColumnWidth = 194f;
        private const float TitleColumnRightInset = 20f;

        private const string PencilIconPath = "Images/Design3/icon-edit";

        /// <summary>
        /// Shared by all instances: the row whose edit controls are open, or null. StartEdit
        /// replaces it, while EndEdit and OnDeselect clear it only when it points at their own row.
        /// </summary>
        protected static SettingsItem currentlyEditedSettingsItem;

        public UIInputField EditField { get; private set; }
        public SimpleButton SaveButton { get; private set; }

        protected UILabel valueLabel;
        protected float titleColumnWidth;
        protected UIImage editIcon;
        protected Action<double> changeValueAction;
        protected bool editing;

        private UILabel titleLabel;
        private UILabel wrongValueLabel;
        private UIView bottomSeparatorView;
        private bool isEditable;
        /// <summary>
        /// Time.time value before which OnDeselect is ignored and a click cannot start an edit;
        /// ActivateClick sets it 0.05 seconds ahead.
        /// </summary>
        private float deselectTimeProtection;
        private int minimalValue;
        private int maximalValue;
        private bool pointerIsOver;

        protected override void Initialize()
        {
            base.Initialize();

            titleColumnWidth = DefaultTitleColumnWidth;

            Size = new Vector2(ReferenceWidth, ReferenceHeight);

            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Muted);

            valueLabel = LabelFactory.Design3.Create(transform, "valueLabel", LabelStyles.Text24ExtraBold, Colors.Design3.Text.Default);

            wrongValueLabel = LabelFactory.Design3.Create(transform, "wrongValueLabel", LabelStyles.Text14, Colors.Design3.Text.Negative);
            wrongValueLabel.Hidden = true;

            editIcon = Create<UIImage>(transform);
            editIcon.Sprite = Resources.Load<Sprite>(PencilIconPath);
            editIcon.name = "editIcon";
            editIcon.Size = new Vector2(32, 32);

            SaveButton = ButtonFactory.Design3.Create(transform, "SaveButton", ButtonStyles.Tertiary.Large, I18n.Other.Get("save", true), action: SaveChanges);

            SaveButton.Hidden = true;

            bottomSeparatorView = Create<UIView>(transform);
            bottomSeparatorView.name = "bottomSeparatorView";
            bottomSeparatorView.Height = 2;
            bottomSeparatorView.BackgroundColor = Colors.Design3.Border.Secondary;

            EditField = Create<UIInputField>(transform);
            EditField.name = "EditField";
            EditField.BackgroundColor = Colors.Clear;
            EditField.ContentType = TMPro.TMP_InputField.ContentType.DecimalNumber;
            EditField.KeyboardType = TouchScreenKeyboardType.DecimalPad;
            EditField.Label.Font = Fonts.Design3.HeadingPro.DoubleExtraBold700;
            EditField.Label.FontSize = 24;
            EditField.Insets = new Insets(0, 0, 0, 0);
            EditField.Label.Color = Colors.White;

            EditField.Hidden = true;

            // Enter in the field submits through SaveChanges, the same path the save button uses.
            EditField.OnEnterPressed.AddListener(_ => SaveChanges());

            OnClick.AddListener(ActivateClick);

            SetNormalState();
        }

        public static void UpdateNavigationForTvOS()
        {
            // Unity's bool check on an object is false for null and for a destroyed object, so in
            // both cases nothing runs.
            if (currentlyEditedSettingsItem)
            {
                currentlyEditedSettingsItem.CheckForDeselectOnTvOS();
            }
        }

        protected virtual void CheckForDeselectOnTvOS()
        {
            // Ends the edit once the event system's selection is on anything other than this row,
            // its input field or its save button. OnDeselect still honours the protection window.
            if (EventSystem.current.currentSelectedGameObject != EditField.gameObject &&
                EventSystem.current.currentSelectedGameObject != SaveButton.gameObject &&
                EventSystem.current.currentSelectedGameObject != gameObject)
            {
                OnDeselect(null);
            }
        }

        /// <summary>
        /// Stores the accepted range, the error text for rejected input and the callback for
        /// accepted values. Without this call, clicks never start an edit and highlighting leaves
        /// the edit icon hidden.
        /// </summary>
        public void SetEditable(int minValue, int maxValue, string wrongValueText, Action<double> changeValueAction)
        {
            isEditable = true;
            AddComponent<MouseOverPointer>();
            minimalValue = minValue;
            maximalValue = maxValue;
            wrongValueLabel.Text = wrongValueText;
            wrongValueLabel.TrimSize();
            this.changeValueAction = changeValueAction;
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Clears isEditable, so later clicks no longer open the edit controls, and sets the
        /// rejected-input label active with the given text.
        /// </summary>
        public void SetEditDisabledWithError(string errorText)
        {
            isEditable = false;
            wrongValueLabel.Text = errorText;
            wrongValueLabel.TrimSize();
            wrongValueLabel.Active = true;
            NeedsLayoutChildren = true;
        }

        protected virtual void StartEdit()
        {
            editIcon.Hidden = true;
            valueLabel.Hidden = true;
            EditField.Hidden = false;
            SaveButton.Hidden = false;
            // Only one row edits at a time: a different row still open is closed through its
            // EndEdit before this row takes the shared reference.
            if (currentlyEditedSettingsItem && currentlyEditedSettingsItem != this)
            {
                currentlyEditedSettingsItem.EndEdit();
            }
            currentlyEditedSettingsItem = this;
            // The field starts empty rather than holding the current value. Activating it moves
            // focus away from the row; the protection window set in ActivateClick makes OnDeselect
            // drop that deselect.
            EditField.Text = "";
            EditField.ActivateInputField();
            editing = true;
        }

        public virtual void SaveChanges()
        {
            // Rejects text that does not parse as a double or fails InBounds against the stored
            // limits. For example, after SetEditable(50, 150, ...), typing 200 takes the else
            // branch: the error label appears and the field is cleared and refocused for another
            // try.
            if (double.TryParse(EditField.Text, out var newValue) && newValue.InBounds(minimalValue, maximalValue))
            {
                changeValueAction(newValue);
                EndEdit();
            }
            else
            {
                wrongValueLabel.Hidden = false;
                EditField.Text = "";
                EditField.ActivateInputField();
            }
        }

        public virtual void EndEdit()
        {
            EditField.Hidden = true;
            SaveButton.Hidden = true;
            wrongValueLabel.Hidden = true;
            valueLabel.Hidden = false;
            editIcon.Hidden = false;
            editing = false;
            // If the pointer is still over the row, the highlight stays, with the edit icon just
            // made visible. Otherwise the row returns to its normal look.
            if (!pointerIsOver)
            {
                SetNormalState();
            }

            if (currentlyEditedSettingsItem == this)
            {
                currentlyEditedSettingsItem = null;
            }
        }

        public void SetTitle(string title)
        {
            titleLabel.Text = title;
            titleLabel.TrimSize();
            NeedsLayoutChildren = true;
        }

        public void SetValue(string value)
        {
            valueLabel.Text = value;
            NeedsLayoutChildren = true;
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            SetHighlightedState();
            pointerIsOver = true;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            pointerIsOver = false;
            // While editing, moving the pointer away keeps the current look; EndEdit restores the
            // normal look later if the pointer is gone by then.
            if(editing) return;
            SetNormalState();
        }

        private void ActivateClick()
        {
            // SetHighlightedState runs before StartEdit, because it returns early once the shared
            // reference points at this row.
            if (isEditable && deselectTimeProtection < Time.time)
            {
                deselectTimeProtection = Time.time + 0.05f;
                SetHighlightedState();
                StartEdit();
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            SetHighlightedState();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            // Drops deselects that arrive within 0.05 seconds of the click that started the edit,
            // so focusing the input field does not close the edit at once.
            if (Time.time < deselectTimeProtection)
            {
                return;
            }

            base.OnDeselect(eventData);
            SetNormalState();
            EndEdit();

            // EndEdit already clears the shared reference when it points to this item; this check
            // runs after it.
            if (currentlyEditedSettingsItem == this)
            {
                currentlyEditedSettingsItem = null;
            }
        }

        private void SetNormalState()
        {
            BackgroundColor = Colors.Clear;
            editIcon.Hidden = true;
        }

        private void SetHighlightedState()
        {
            // The row being edited keeps its look, and no edit icon appears over the save button.
            if (currentlyEditedSettingsItem == this) return;
            BackgroundColor = Colors.Design3.Background.Subtle;
            editIcon.Hidden = !isEditable;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            titleLabel.Left = TitleColumnRightInset;
            titleLabel.CenterY = Height / 2;

            // The edit icon and save button both end 24 units from the right edge, sharing one
            // slot; each is hidden while the other shows.
            editIcon.Right = Width - 24;
            editIcon.CenterY = Height / 2;

            valueLabel.TrimSize();

            valueLabel.Left = Width / 2;
            valueLabel.CenterY = Height / 2;

            // The field covers the value label: same left edge and height, fixed width 64. On a
            // 976-wide row the label starts at 488, so the field ends at 552.
            EditField.Width = 64;
            EditField.Height = valueLabel.Height;
            EditField.Left = valueLabel.Left;
            EditField.CenterY = Height / 2;
            EditField.Label.Height = valueLabel.Height;

            bottomSeparatorView.Width = Width;
            bottomSeparatorView.Bottom = Height;

            SaveButton.CenterY = Height / 2;
            SaveButton.Right = Width - 24;

            wrongValueLabel.Height = Height;
            // Leaves 12 units after the field and 24 before the save button. With the field ending
            // at 552 and the button starting at 800, the width is 800 - 552 - 36 = 212, spanning
            // 564 to 776.
            wrongValueLabel.Width = SaveButton.Left - EditField.Right - 36;
            wrongValueLabel.CenterY = Height / 2;
            wrongValueLabel.Right = SaveButton.Left - 24;
        }
    }
}
