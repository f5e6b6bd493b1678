// Stand-in for UnityEngine.UIElements.PointerManipulator (the engine's UI Toolkit): a manipulator started by the pointer buttons of its activators.
namespace UnityEngine.UIElements
{
    public abstract class PointerManipulator : MouseManipulator
    {
        private int m_currentPointerId;
        private ManipulatorActivationFilter m_currentPointerActivator;

        protected bool CanStartManipulation(IPointerEvent e)
        {
            foreach (var activator in activators)
            {
                if (activator.Matches(e))
                {
                    m_currentPointerActivator = activator;
                    m_currentPointerId = e.pointerId;
                    return true;
                }
            }
            return false;
        }

        protected bool CanStopManipulation(IPointerEvent e) => e != null && e.pointerId == m_currentPointerId && e.button == (int)m_currentPointerActivator.button;
    }
}
