using UnityEngine;
using UnityEngine.UI;

namespace PeldaRia.UI.ToggleBar
{
    /// <summary>
    /// One segment of a toggle bar: a toggle whose Background shows while it is off and whose
    /// Foreground shows while it is on.
    /// </summary>
    public class UIToggleBarItem : UIRect
    {
        public Toggle ToggleComponent { get; private set; }

        public UIView Background { get; private set; }

        public UIView Foreground { get; private set; }

        public bool IsOn
        {
            get => ToggleComponent.isOn;
            set => ToggleComponent.isOn = value;
        }

        protected override void Initialize()
        {
            base.Initialize();

            Background = Create<UIView>(transform, "Background");
            Foreground = Create<UIView>(transform, "Foreground");
            Foreground.RaycastTarget = false;

            ToggleComponent = AddComponent<Toggle>();
            ToggleComponent.targetGraphic = Background.ImageComponent;
            ToggleComponent.onValueChanged.AddListener(isOn => UpdateState());
            UpdateState();
        }

        private void UpdateState()
        {
            Foreground.Active = ToggleComponent.isOn;
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// The width of what the item shows, without the bar's insets.
        /// </summary>
        public virtual float GetContentWidth() => 0f;

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            Background.Size = Size;
            Foreground.Size = Size;
            Background.Position = Vector2.zero;
            Foreground.Position = Vector2.zero;
        }
    }
}
