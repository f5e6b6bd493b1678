// Stand-in for UnityEngine.UIElements.Foldout (the engine's UI Toolkit): a toggle with a title over a content container that is
// shown while the value is true.
namespace UnityEngine.UIElements
{
    public class Foldout : BindableElement, INotifyValueChanged<bool>
    {
        public static readonly string ussClassName = "unity-foldout";
        public static readonly string toggleUssClassName = ussClassName + "__toggle";
        public static readonly string contentUssClassName = ussClassName + "__content";

        private readonly Toggle m_Toggle;
        private readonly VisualElement m_Container;
        private bool m_Value = true;

        public Foldout()
        {
            AddToClassList(ussClassName);
            focusable = false;
            m_Toggle = new Toggle { value = true };
            m_Toggle.AddToClassList(toggleUssClassName);
            m_Toggle.RegisterValueChangedCallback(evt =>
            {
                value = m_Toggle.value;
                evt.StopPropagation();
            });
            hierarchy.Add(m_Toggle);
            m_Container = new VisualElement { name = "unity-content" };
            m_Container.AddToClassList(contentUssClassName);
            hierarchy.Add(m_Container);
        }

        public override VisualElement contentContainer => m_Container;

        public string text
        {
            get => m_Toggle.text;
            set => m_Toggle.text = value;
        }

        public bool value
        {
            get => m_Value;
            set
            {
                if (m_Value == value)
                    return;
                // The engine also saves the new value as view data, so a foldout with a view data
                // key keeps its open state. This stub does not.
                using (var e = ChangeEvent<bool>.GetPooled(m_Value, value))
                {
                    e.target = this;
                    SetValueWithoutNotify(value);
                    SendEvent(e);
                }
            }
        }

        public void SetValueWithoutNotify(bool newValue)
        {
            m_Value = newValue;
            m_Toggle.SetValueWithoutNotify(newValue);
            m_Container.style.display = newValue ? DisplayStyle.Flex : DisplayStyle.None;
        }
    }
}
