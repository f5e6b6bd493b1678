// Stand-in for UnityEngine.UIElements.IVisualElementScheduledItem (the engine's UI Toolkit): an action that runs later, or
// repeatedly, while its element is in a panel.
using System;

namespace UnityEngine.UIElements
{
    public interface IVisualElementScheduledItem
    {
        VisualElement element { get; }

        bool isActive { get; }

        void Resume();

        void Pause();

        void ExecuteLater(long delayMs);

        IVisualElementScheduledItem StartingIn(long delayMs);

        IVisualElementScheduledItem Every(long intervalMs);

        IVisualElementScheduledItem Until(Func<bool> stopCondition);

        IVisualElementScheduledItem ForDuration(long durationMs);
    }
}
