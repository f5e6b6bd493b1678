// Stand-in for UnityEngine.UIElements.AbstractProgressBar (the engine's UI Toolkit): a bar showing a value between its low and
// high values, with a title; the progress element's width follows the value.
namespace UnityEngine.UIElements
{
    public abstract class AbstractProgressBar : BindableElement, INotifyValueChanged<float>
    {
        public static readonly string ussClassName = "unity-progress-bar";
        public static readonly string containerUssClassName = ussClassName + "__container";
        public static readonly string titleUssClassName = ussClassName + "__title";
        public static readonly string titleContainerUssClassName = ussClassName + "__title-container";
        public static readonly string progressUssClassName = ussClassName + "__progress";
        public static readonly string backgroundUssClassName = ussClassName + "__background";

        private readonly VisualElement m_Progress;
        private readonly Label m_Title;
        private float m_LowValue;
        private float m_HighValue = 100f;
        private float m_Value;

        protected AbstractProgressBar()
        {
            AddToClassList(ussClassName);
            var container = new VisualElement { name = "unity-progress-bar" };
            container.AddToClassList(containerUssClassName);
            var background = new VisualElement();
            background.AddToClassList(backgroundUssClassName);
            container.Add(background);
            m_Progress = new VisualElement();
            m_Progress.AddToClassList(progressUssClassName);
            background.Add(m_Progress);
            var titleContainer = new VisualElement();
            titleContainer.AddToClassList(titleContainerUssClassName);
            background.Add(titleContainer);
            m_Title = new Label();
            m_Title.AddToClassList(titleUssClassName);
            titleContainer.Add(m_Title);
            hierarchy.Add(container);
            SetProgress(m_Value);
        }

        public string title
        {
            get => m_Title.text;
            set => m_Title.text = value;
        }

        public float lowValue
        {
            get => m_LowValue;
            set
            {
                m_LowValue = value;
                SetProgress(m_Value);
            }
        }

        public float highValue
        {
            get => m_HighValue;
            set
            {
                m_HighValue = value;
                SetProgress(m_Value);
            }
        }

        public virtual float value
        {
            get => m_Value;
            set
            {
                if (Mathf.Approximately(m_Value, value))
                    return;
                using (var e = ChangeEvent<float>.GetPooled(m_Value, value))
                {
                    e.target = this;
                    SetValueWithoutNotify(value);
                    SendEvent(e);
                }
            }
        }

        public void SetValueWithoutNotify(float newValue)
        {
            m_Value = newValue;
            SetProgress(newValue);
        }

        private void SetProgress(float p)
        {
            float range = m_HighValue - m_LowValue;
            float fraction = range == 0f ? 0f : Mathf.Clamp01((p - m_LowValue) / range);
            // This stub sets the right inset at once as a percentage of the low-to-high range (low
            // 0, high 100, value 25 gives 75%), and a zero range shows an empty bar; Unity works
            // the inset out in pixels from the background's laid-out width.
            m_Progress.style.right = new Length((1f - fraction) * 100f, LengthUnit.Percent);
        }
    }
}
