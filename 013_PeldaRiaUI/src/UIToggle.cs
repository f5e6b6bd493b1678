/*
 * Builds a checkbox row from a square background that holds a smaller checkmark, plus a label to
 * its right, wired to a Unity Toggle. TrimSize fits the row to its parts, and LayoutChildren
 * places the label after the background with Space between them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PeldaRia.UI
{
    public class UIToggle : UIRect
    {
        public const float DefaultSpace = 10;
        public const float DefaultBackgroundWidth = 30;
        public const float DefaultBackgroundHeight = 30;
        public const float DefaultCheckmarkWidth = 20;
        public const float DefaultCheckmarkHeight = 20;

        public Toggle ToggleComponent { get; private set; }
        public UIView Background { get; private set; }
        public UIView Checkmark { get; private set; }
        public UILabel Label { get; private set; }

        public bool IsOn
        {
            get => ToggleComponent.isOn;
            set => ToggleComponent.isOn = value;
        }

        public Toggle.ToggleEvent OnValueChanged
        {
            get => ToggleComponent.onValueChanged;
            set => ToggleComponent.onValueChanged = value;
        }

        public string Text
        {
            get => Label.Text;
            set => Label.Text = value;
        }

        public float Space { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            Background = Create<UIView>(transform, "Background");
            Background.BackgroundColor = Color.white;
            Background.Size = new Vector2(DefaultBackgroundWidth, DefaultBackgroundHeight);

            Checkmark = Create<UIView>(Background.transform, "Checkmark");
            Checkmark.BackgroundColor = Color.black;
            Checkmark.Size = new Vector2(DefaultCheckmarkWidth, DefaultCheckmarkHeight);

            Label = Create<UILabel>(transform, "Label");
            Label.Text = "Toggle";
            Label.Alignment = TextAnchor.MiddleLeft;

            // The background receives the press tint, and the checkmark is the graphic the Toggle
            // shows or hides with IsOn.
            ToggleComponent = this.AddComponent<Toggle>();
            ToggleComponent.targetGraphic = Background.ImageComponent;
            ToggleComponent.graphic = Checkmark.ImageComponent;

            // Space is set before TrimSize because the width adds it in: by default 30 + 10 + the
            // label's trimmed width.
            Space = DefaultSpace;
            TrimSize();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            Background.Layout(0, 0.5f, 0, 0.5f, 0, 0, 0, 0);
            Checkmark.Layout(0.5f, 0.5f, 0.5f, 0.5f, 0, 0, 0, 0);

            // The label gets what is left after Background.Right plus Space: with Width 120,
            // Background.Right 30 and Space 10, it starts at 40 and is 80 wide.
            Label.Width = Width - (Background.Right + Space);
            Label.Layout(0, 0.5f, 0, 0.5f, Background.Right + Space, 0, 0, 0);
        }

        public void TrimSize()
        {
            Label.TrimSize();

            float width = Background.Width + Space + Label.Width;
            // The row is as tall as the taller part, so a 30-high box with a 20-high label gives
            // 30.
            float height = Mathf.Max(Background.Height, Label.Height);
            Size = new Vector2(width, height);

            NeedsLayoutChildren = true;
        }
    }
}
