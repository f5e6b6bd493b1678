// Stand-in for the engine's UI Toolkit style transitions (internal to the engine): a property changed inline on an element in a
// panel, whose inline transition-property covers it with a duration above zero, ends after its delay and duration with a
// TransitionEndEvent (the values are not animated: nothing is drawn). A new change of the same property restarts it. No USS is
// read, so a class added to or removed from such an element stands for the change its rules would make: each property that the
// element's transition lists (or "all") starts its transition.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UIElements
{
    internal static class Transitions
    {
        private sealed class Running
        {
            public VisualElement Element;
            public StylePropertyName Property;
            public long EndMs;
            public long DurationMs;
        }

        private static readonly List<Running> running = new List<Running>();

        private static readonly HashSet<string> NotAnimated = new HashSet<string>
        {
            "transitionDuration", "transitionDelay", "transitionProperty", "transitionTimingFunction"
        };

        internal static void OnChanged(VisualElement element, string property)
        {
            if (element.panel == null || NotAnimated.Contains(property))
                return;
            var name = new StylePropertyName(property);
            var style = element.resolvedStyle;
            var properties = style.transitionProperty.ToList();
            var durations = style.transitionDuration.ToList();
            var delays = style.transitionDelay.ToList();
            for (int i = 0; i < properties.Count; i++)
            {
                if (properties[i] != name && properties[i].ToString() != "all")
                    continue;
                Start(element, name, durations[i % durations.Count], delays[i % delays.Count]);
                return;
            }
        }

        internal static void OnClassChanged(VisualElement element)
        {
            if (element.panel == null)
                return;
            var style = element.resolvedStyle;
            var properties = style.transitionProperty.ToList();
            var durations = style.transitionDuration.ToList();
            var delays = style.transitionDelay.ToList();
            for (int i = 0; i < properties.Count; i++)
            {
                if ((long)durations[i % durations.Count].ToMilliseconds() > 0)
                    Start(element, properties[i], durations[i % durations.Count], delays[i % delays.Count]);
            }
        }

        private static void Start(VisualElement element, StylePropertyName name, TimeValue durationValue, TimeValue delayValue)
        {
            long duration = (long)durationValue.ToMilliseconds();
            long delay = (long)delayValue.ToMilliseconds();
            running.RemoveAll(r => r.Element == element && r.Property == name);
            if (duration > 0)
                running.Add(new Running { Element = element, Property = name, EndMs = Scheduler.NowMs + delay + duration, DurationMs = duration });
        }

        internal static void Update()
        {
            long now = Scheduler.NowMs;
            foreach (var r in running.ToArray())
            {
                if (r.Element.panel == null)
                {
                    running.Remove(r);
                    continue;
                }
                if (now < r.EndMs)
                    continue;
                running.Remove(r);
                try
                {
                    using (var e = TransitionEndEvent.GetPooled(r.Property, r.DurationMs / 1000.0))
                    {
                        e.target = r.Element;
                        r.Element.SendEvent(e);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
