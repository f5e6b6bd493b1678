// Stand-in for UnityEngine.UIElements.Manipulator (the engine's UI Toolkit): a behaviour that registers its callbacks on the element it is given as target.
namespace UnityEngine.UIElements
{
    public abstract class Manipulator : IManipulator
    {
        private VisualElement m_Target;

        public VisualElement target
        {
            get => m_Target;
            set
            {
                if (m_Target != null)
                    UnregisterCallbacksFromTarget();
                m_Target = value;
                if (m_Target != null)
                    RegisterCallbacksOnTarget();
            }
        }

        protected abstract void RegisterCallbacksOnTarget();

        protected abstract void UnregisterCallbacksFromTarget();
    }
}
