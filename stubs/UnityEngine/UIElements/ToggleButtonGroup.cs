// Stand-in for UnityEngine.UIElements.ToggleButtonGroup (the engine's UI Toolkit): a row of buttons used as toggles; a click or a
// navigation submit on one of its buttons turns that option on (and, without multiple selection, the others off), sending a
// ChangeEvent<ToggleButtonGroupState>. The buttons carry the checked class of the options that are on. Without empty
// selection, the first button is on while no option is.
using System.Linq;

namespace UnityEngine.UIElements
{
    public class ToggleButtonGroup : BaseField<ToggleButtonGroupState>
    {
        public new static readonly string ussClassName = "unity-toggle-button-group";
        public static readonly string containerUssClassName = ussClassName + "__container";
        public static readonly string buttonClassName = ussClassName + "__button";
        public static readonly string buttonCheckedClassName = buttonClassName + "--checked";

        private readonly VisualElement m_ButtonGroupContainer;

        public ToggleButtonGroup() : this(null)
        {
        }

        public ToggleButtonGroup(string label) : base(label, null)
        {
            AddToClassList(ussClassName);
            m_ButtonGroupContainer = new VisualElement { name = "unity-toggle-button-group__container" };
            m_ButtonGroupContainer.AddToClassList(containerUssClassName);
            visualInput.Add(m_ButtonGroupContainer);
            m_ButtonGroupContainer.RegisterCallback<ClickEvent>(OnButtonEvent);
            m_ButtonGroupContainer.RegisterCallback<NavigationSubmitEvent>(OnButtonEvent);
        }

        public override VisualElement contentContainer => m_ButtonGroupContainer ?? this;

        public override ToggleButtonGroupState value
        {
            get
            {
                EnsureSelection();
                return base.value;
            }
            set
            {
                EnsureSelection();
                base.value = value;
            }
        }

        public bool isMultipleSelection { get; set; }

        public bool allowEmptySelection { get; set; }

        public override void SetValueWithoutNotify(ToggleButtonGroupState newValue)
        {
            base.SetValueWithoutNotify(newValue);
            if (m_ButtonGroupContainer == null)
                return;
            int index = 0;
            foreach (var child in m_ButtonGroupContainer.Children())
            {
                if (child is Button button)
                {
                    button.EnableInClassList(buttonCheckedClassName, index < newValue.length && newValue[index]);
                    index++;
                }
            }
        }

        private void OnButtonEvent(EventBase evt)
        {
            var element = evt.target as VisualElement;
            while (element != null && element.hierarchy.parent != m_ButtonGroupContainer)
                element = element.hierarchy.parent;
            if (!(element is Button clicked))
                return;
            int index = 0, count = 0, clickedIndex = -1;
            foreach (var child in m_ButtonGroupContainer.Children())
            {
                if (child is Button button)
                {
                    if (button == clicked)
                        clickedIndex = index;
                    index++;
                    count++;
                }
            }
            if (clickedIndex < 0)
                return;
            var state = value.length == count ? value : new ToggleButtonGroupState(0, count);
            bool on = !state[clickedIndex];
            if (!on && !allowEmptySelection && CountOn(state) == 1)
                return;
            if (!isMultipleSelection)
                state.ResetAllOptions();
            state[clickedIndex] = on;
            value = state;
        }

        private void EnsureSelection()
        {
            int count = m_ButtonGroupContainer?.Children().Count(c => c is Button) ?? 0;
            if (count > 0 && !allowEmptySelection && CountOn(base.value) == 0)
                SetValueWithoutNotify(new ToggleButtonGroupState(1, count));
        }

        private static int CountOn(ToggleButtonGroupState state)
        {
            int n = 0;
            for (int i = 0; i < state.length; i++)
            {
                if (state[i])
                    n++;
            }
            return n;
        }
    }
}
