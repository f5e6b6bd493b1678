/*
 * Gives UI Toolkit scripts a Root element with default show and hide members that forward to it,
 * plus nested helpers that run callbacks no more often than a chosen interval. A
 * SparseUpdateHelper owns a list of SparseUpdateRegistration entries. Each call to its Update
 * reads Time.time once and offers it to every entry, which fires its Action only when its interval
 * has passed since its last run.
 */
using System;
using System.Collections.Generic;
using PeldaRia.Logging;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
    public interface IUitkScript
    {
        VisualElement Root { get; }

        bool GetDisplay() => Root.GetDisplay();
        void SetDisplay(bool value) => Root.SetDisplay(value);

        protected class SparseUpdateRegistration
        {
            private float lastUpdate;
            private readonly float updateIntervalSec;
            
            public Action Action { get; }

            public void Update(float currentTime)
            {
                // Example: with a 2 s interval and a last run at 10 s, a call at 11.5 s returns
                // early and a call at 12 s runs the action.
                if (currentTime - lastUpdate < updateIntervalSec)
                {
                    return;
                }

                lastUpdate = currentTime;
                Action();
            }
            
            public SparseUpdateRegistration(float updateIntervalSec, Action action)
            {
                this.updateIntervalSec = updateIntervalSec;
                Action = action;
                // Starting from the current time means the first run comes one full interval after
                // registration, not at once.
                lastUpdate = UnityEngine.Time.time;
            }
        }

        protected class SparseUpdateHelper
        {
            private readonly List<SparseUpdateRegistration> registrations = new();
            /// <summary>
            /// Entries are copied into this buffer first, so an Action may Register or Unregister
            /// during Update without changing the list being looped over.
            /// </summary>
            private readonly List<SparseUpdateRegistration> updateBuffer = new();
            
            public void Update()
            {
                var now = UnityEngine.Time.time;
                
                updateBuffer.Clear();

                for (var i = 0; i < registrations.Count; i++)
                {
                    updateBuffer.Add(registrations[i]);
                }

                foreach (var registration in updateBuffer)
                {
                    registration.Update(now);
                }
            }

            public void Register(float updateIntervalSec, Action action)
            {
                // Null actions and negative intervals are ignored without error; an interval of
                // zero fires on every Update.
                if (action == null || updateIntervalSec < 0)
                {
                    return;
                }

                registrations.Add(new SparseUpdateRegistration(updateIntervalSec, action));
            }

            public void Unregister(Action action)
            {
                // Matches by delegate equality, so every registration of that delegate is removed.
                registrations.RemoveAll(x => x.Action == action);
            }

            public void Clear()
            {
                registrations.Clear();
            }
        }
    }
}
