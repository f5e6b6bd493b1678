// Stand-in for UnityEngine.UIElements.ToggleButtonGroup (the engine's UI Toolkit): a row of buttons of which one is on
// (or several, with isMultipleSelection); clicking a button turns it on, the value says which are on, and the buttons
// that are on carry the checked class.
namespace UnityEngine.UIElements
{
    public class ToggleButtonGroup : BaseField<ToggleButtonGroupState>
    {
        public new static readonly string ussClassName = "unity-toggle-button-group";
        public static readonly string containerUssClassName = ussClassName + "__container";
        public static readonly string buttonCheckedClassName = "unity-button--checked";

        public ToggleButtonGroup() : this(null)
        {
        }

        public ToggleButtonGroup(string label) : base(label, null)
        {
            AddToClassList(ussClassName);
            visualInput.AddToClassList(containerUssClassName);
            RegisterCallback<ClickEvent>(OnClick);
        }

        public override VisualElement contentContainer => visualInput;

        public bool isMultipleSelection { get; set; }

        public bool allowEmptySelection { get; set; }

        public override void SetValueWithoutNotify(ToggleButtonGroupState newValue)
        {
            base.SetValueWithoutNotify(newValue);
            var buttons = visualInput.Query<Button>().ToList();
            for (int i = 0; i < buttons.Count; i++)
                buttons[i].EnableInClassList(buttonCheckedClassName, i < newValue.length && newValue[i]);
        }

        private void OnClick(ClickEvent evt)
        {
            var buttons = visualInput.Query<Button>().ToList();
            var index = -1;
            for (var element = evt.target as VisualElement; element != null && element != this; element = element.parent)
            {
                if (element is Button button)
                {
                    index = buttons.IndexOf(button);
                    break;
                }
            }
            if (index < 0)
                return;

            var state = value.length == buttons.Count ? value : new ToggleButtonGroupState(0, buttons.Count);
            if (isMultipleSelection)
            {
                state[index] = !state[index] || (!allowEmptySelection && state.GetActiveOptions(new int[buttons.Count]).Length == 1);
            }
            else
            {
                var on = !state[index] || !allowEmptySelection;
                state = new ToggleButtonGroupState(0, buttons.Count);
                state[index] = on;
            }
            value = state;
        }
    }
}
