// Stand-in for the engine's UI Toolkit scheduler (internal to the engine): the scheduled items of all elements, run from the
// frame loop (EngineLoop.RunFrame) while their element is in a panel. An item runs once its delay has passed; an item with an
// interval runs again each time the interval has passed (0: every frame); Until and ForDuration end it.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    internal sealed class Scheduler : IVisualElementScheduler
    {
        /// <summary>
        /// One list holds the items of the elements of every panel, unlike the engine, which keeps
        /// a scheduler per panel. An item whose element leaves its panel stays in this list and is
        /// only skipped, where the engine unschedules it.
        /// </summary>
        private static readonly List<ScheduledItem> active = new List<ScheduledItem>();

        private readonly VisualElement owner;

        public Scheduler(VisualElement owner)
        {
            this.owner = owner;
        }

        internal static long NowMs => (long)(Time.realtimeSinceStartup * 1000.0);

        public IVisualElementScheduledItem Execute(Action<TimerState> timerUpdateEvent)
        {
            var item = new ScheduledItem(owner, timerUpdateEvent);
            item.Resume();
            return item;
        }

        public IVisualElementScheduledItem Execute(Action updateEvent) => Execute(_ => updateEvent());

        // Runs the items that are due (called once a frame).
        internal static void Update()
        {
            long now = NowMs;
            foreach (var item in active.ToArray())
            {
                if (!item.isActive)
                    continue;
                if (item.element.panel == null)
                    continue;
                try
                {
                    item.Tick(now);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private sealed class ScheduledItem : IVisualElementScheduledItem
        {
            private readonly Action<TimerState> callback;
            private long startMs;
            private long delayMs;
            private long intervalMs = -1;
            private long lastRunMs;
            private bool hasRun;
            private Func<bool> stopCondition;
            private long durationMs = -1;

            public ScheduledItem(VisualElement element, Action<TimerState> callback)
            {
                this.element = element;
                this.callback = callback;
            }

            public VisualElement element { get; }

            public bool isActive { get; private set; }

            public void Resume()
            {
                startMs = NowMs;
                lastRunMs = startMs;
                hasRun = false;
                if (isActive)
                    return;
                isActive = true;
                active.Add(this);
            }

            public void Pause()
            {
                if (!isActive)
                    return;
                isActive = false;
                active.Remove(this);
            }

            public void ExecuteLater(long delayMs)
            {
                this.delayMs = delayMs;
                Pause();
                Resume();
            }

            public IVisualElementScheduledItem StartingIn(long delayMs)
            {
                this.delayMs = delayMs;
                startMs = NowMs;
                lastRunMs = startMs;
                return this;
            }

            public IVisualElementScheduledItem Every(long intervalMs)
            {
                this.intervalMs = Math.Max(0, intervalMs);
                return this;
            }

            public IVisualElementScheduledItem Until(Func<bool> stopCondition)
            {
                this.stopCondition = stopCondition;
                return this;
            }

            public IVisualElementScheduledItem ForDuration(long durationMs)
            {
                this.durationMs = durationMs;
                return this;
            }

            public void Tick(long now)
            {
                long due = hasRun ? lastRunMs + Math.Max(0, intervalMs) : startMs + delayMs;
                if (now < due)
                    return;
                if (stopCondition != null && stopCondition())
                {
                    Pause();
                    return;
                }
                if (durationMs >= 0 && now - startMs > durationMs + delayMs)
                {
                    Pause();
                    return;
                }
                var state = new TimerState { start = lastRunMs, now = now };
                lastRunMs = now;
                hasRun = true;
                if (intervalMs < 0)
                    Pause();
                callback?.Invoke(state);
            }
        }
    }
}
