// Stand-in for the engine's UI Toolkit player-loop update (internal to the engine): once a frame, from EngineLoop.RunFrame,
// runs the scheduled items, ends the style transitions that are due, and updates every panel.
using System;

namespace UnityEngine.UIElements
{
    internal static class UIElementsRuntime
    {
        internal static void Update()
        {
            Scheduler.Update();
            Transitions.Update();
            foreach (var panel in Panel.All.ToArray())
            {
                try
                {
                    panel.Update();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
