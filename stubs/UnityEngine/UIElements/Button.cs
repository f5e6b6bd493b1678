// Stand-in for UnityEngine.UIElements.Button (the engine's UI Toolkit): a focusable text element whose Clickable runs the
// clicked actions when it is pressed and released, or when it takes a navigation submit.
using System;

namespace UnityEngine.UIElements
{
    public class Button : TextElement
    {
        public new static readonly string ussClassName = "unity-button";

        private Clickable m_Clickable;

        public Button() : this(null)
        {
        }

        public Button(Action clickEvent)
        {
            AddToClassList(ussClassName);
            focusable = true;
            clickable = new Clickable(clickEvent);
        }

        public Clickable clickable
        {
            get => m_Clickable;
            set
            {
                if (m_Clickable != null && m_Clickable.target == this)
                    this.RemoveManipulator(m_Clickable);
                m_Clickable = value;
                if (m_Clickable != null)
                    this.AddManipulator(m_Clickable);
            }
        }

        public event Action clicked
        {
            add
            {
                if (m_Clickable == null)
                    clickable = new Clickable(value);
                else
                    m_Clickable.clicked += value;
            }
            remove
            {
                if (m_Clickable != null)
                    m_Clickable.clicked -= value;
            }
        }

        /// <summary>
        /// Only stored in this stub; Unity shows the icon in an image element inside the button.
        /// </summary>
        public Background iconImage { get; set; }

        protected override void ExecuteDefaultActionAtTarget(EventBase evt)
        {
            base.ExecuteDefaultActionAtTarget(evt);
            if (evt is NavigationSubmitEvent)
            {
                clickable?.SimulateSingleClick(evt);
                evt.StopPropagation();
            }
        }
    }
}
