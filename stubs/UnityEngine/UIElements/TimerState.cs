// Stand-in for UnityEngine.UIElements.TimerState (the engine's UI Toolkit): the times a scheduled item runs at.
namespace UnityEngine.UIElements
{
    public struct TimerState
    {
        // When the item last ran (or was scheduled), in milliseconds.
        public long start { get; set; }

        // Now, in milliseconds.
        public long now { get; set; }

        public long deltaTime => now - start;
    }
}
