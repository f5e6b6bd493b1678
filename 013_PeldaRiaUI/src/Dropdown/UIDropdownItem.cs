using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PeldaRia.UI.Dropdown {
    /// <summary>
    /// Builds one dropdown row as a view with a Unity Toggle and a left-aligned label. An optional
    /// checkmark is created the first time it is read. Any change of the toggle, on or off, is
    /// forwarded through OnValueChanged with the item itself, which is what UIDropdown listens to.
    /// </summary>
    public class UIDropdownItem : UIView {
        public class DropdownItemEvent : UnityEvent<UIDropdownItem> {}

        public const float DefaultSpace = 10f;
        public const float DefaultLeftInset = 10f;
        public const float DefaultRightInset = 10f;
        public const float DefaultCheckmarkWidth = 10f;
        public const float DefaultCheckmarkHeight = 10f;

        protected UIView checkmark;

        public Toggle ToggleComponent { get; private set; }
        /// <summary>
        /// Reading this property creates the checkmark and makes it the toggle's graphic, so it
        /// shows only while the toggle is on.
        /// </summary>
        public UIView Checkmark {
            get {
                if (checkmark == null) {
                    checkmark = Create<UIView>(transform, "Checkmark");
                    checkmark.BackgroundColor = Color.black;
                    checkmark.Size = new Vector2(DefaultCheckmarkWidth, DefaultCheckmarkHeight);

                    ToggleComponent.graphic = checkmark.ImageComponent;
                }

                return checkmark;
            }
        }
        public UILabel Label { get; private set; }

        public string Text {
            get => Label.Text;
            set => Label.Text = value;
        }
        public float Space { get; set; }
        public float LeftInset { get; set; }
        public float RightInset { get; set; }
        public bool IsOn {
            get => ToggleComponent.isOn;
            set => ToggleComponent.isOn = value;
        }
        public ToggleGroup Group {
            get => ToggleComponent.group;
            set => ToggleComponent.group = value;
        }

        public DropdownItemEvent OnValueChanged = new DropdownItemEvent();

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = UnityEngine.Color.white;

            Label = Create<UILabel>(transform, "Label");
            Label.Text = "Item";
            Label.Alignment = TextAnchor.MiddleLeft;
            Label.HorizontalOverflow = HorizontalWrapMode.Wrap;
            Label.VerticalOverflow = VerticalWrapMode.Truncate;

            ToggleComponent = AddComponent<Toggle>();
            ToggleComponent.targetGraphic = ImageComponent;
            // Forwards every change, including turning off; the receiver must check IsOn.
            ToggleComponent.onValueChanged.AddListener(OnItemValueChanged);

            Space = DefaultSpace;
            LeftInset = DefaultLeftInset;
            RightInset = DefaultRightInset;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            float x = LeftInset;
            // Uses the field, not the property, so layout never creates a checkmark on its own.
            if (checkmark != null) {
                Checkmark.Layout(0f, 0.5f, 0f, 0.5f, x, 0f, 0f, 0f);
                // With the defaults, the label starts at 10 + 10 + 10 = 30 once the checkmark is
                // placed at 10.
                x = Checkmark.Right + Space;
            }

            Label.TrimSize();
            // The label fills the rest of the width less RightInset. At Width 160 with a
            // checkmark, this gives 160 − 30 − 10 = 120.
            Label.Width = Width - x - RightInset;
            Label.Layout(0f, 0.5f, 0f, 0.5f, x, 0f, 0f, 0f);
        }

        protected void OnItemValueChanged(bool isOn)
        {
            OnValueChanged.Invoke(this);
        }
    }
}
