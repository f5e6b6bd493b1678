// Stand-in for UnityEngine.UIElements.IVisualElementScheduler (the engine's UI Toolkit): makes the scheduled items of an element.
using System;

namespace UnityEngine.UIElements
{
    public interface IVisualElementScheduler
    {
        IVisualElementScheduledItem Execute(Action<TimerState> timerUpdateEvent);

        IVisualElementScheduledItem Execute(Action updateEvent);
    }
}
