// Stand-in for UnityEngine.UIElements.Toggle (the engine's UI Toolkit): a check box: a click or a navigation submit flips its
// value (and sends a ChangeEvent<bool>).
namespace UnityEngine.UIElements
{
    public class Toggle : BaseField<bool>
    {
        public new static readonly string ussClassName = "unity-toggle";
        public new static readonly string labelUssClassName = ussClassName + "__label";
        public new static readonly string inputUssClassName = ussClassName + "__input";
        public static readonly string checkmarkUssClassName = ussClassName + "__checkmark";
        public static readonly string checkedUssClassName = ussClassName + "--checked";

        private readonly Label textLabel;

        public Toggle() : this(null)
        {
        }

        public Toggle(string label) : base(label, null)
        {
            AddToClassList(ussClassName);
            visualInput.AddToClassList(inputUssClassName);
            var checkmark = new VisualElement { name = "unity-checkmark", pickingMode = PickingMode.Ignore };
            checkmark.AddToClassList(checkmarkUssClassName);
            visualInput.Add(checkmark);
            textLabel = new Label { pickingMode = PickingMode.Ignore };
            this.AddManipulator(new Clickable(OnClick));
        }

        public string text
        {
            get => textLabel.text;
            set
            {
                textLabel.text = value;
                bool show = !string.IsNullOrEmpty(value);
                if (show && textLabel.hierarchy.parent == null)
                    visualInput.Add(textLabel);
                else if (!show && textLabel.hierarchy.parent != null)
                    textLabel.RemoveFromHierarchy();
            }
        }

        public override void SetValueWithoutNotify(bool newValue)
        {
            base.SetValueWithoutNotify(newValue);
            EnableInClassList(checkedUssClassName, newValue);
        }

        private void OnClick() => value = !value;

        protected override void ExecuteDefaultActionAtTarget(EventBase evt)
        {
            base.ExecuteDefaultActionAtTarget(evt);
            if (evt is NavigationSubmitEvent)
            {
                OnClick();
                evt.StopPropagation();
            }
        }
    }
}
