/*
 * A UI Toolkit element that ignores pointer picking and fades its own opacity back and forth
 * between MinOpacity and MaxOpacity. Attaching to a panel resets the clock and sets opacity to the
 * minimum. It also creates a scheduled item that runs PeriodicUpdate on every scheduler pass. Each
 * pass moves opacity by a constant rate times the elapsed game time, reversing direction at each
 * bound, so one sweep from bound to bound takes PulseDuration seconds.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements
{
    [UxmlElement(nameof(PulsingImage))]
    public partial class PulsingImage : VisualElement
    {
        public const string UssClassName = "pulsing-image";

        [UxmlAttribute("min-opacity")] public float MinOpacity
        {
            get => minOpacity;
            set
            {
                // The setters only store the value; PeriodicUpdate reads the fields on its next
                // pass, so a change takes effect without a restart.
                if (minOpacity == value)
                {
                    return;
                }

                minOpacity = value;
            }
        }
        private float minOpacity = 0.3f;

        [UxmlAttribute("max-opacity")] public float MaxOpacity
        {
            get => maxOpacity;
            set
            {
                if (maxOpacity == value)
                {
                    return;
                }

                maxOpacity = value;
            }
        }
        private float maxOpacity = 1;

        [UxmlAttribute("pulse-duration")] public float PulseDuration
        {
            get => pulseDuration;
            set
            {
                if (pulseDuration == value)
                {
                    return;
                }

                pulseDuration = value;
            }
        }
        private float pulseDuration = 1;

        /// <summary>
        /// OnAttach does not reset this flag, so after a re-attach the pulse resumes in whichever
        /// direction it last had.
        /// </summary>
        private bool increasing = true;
        private float lastUpdateTime;

        public PulsingImage()
        {
            pickingMode = PickingMode.Ignore;
            AddToClassList(UssClassName);
            RegisterCallback<AttachToPanelEvent>(OnAttach);
        }

        private void OnAttach(AttachToPanelEvent evt)
        {
            lastUpdateTime = GetTime();
            style.opacity = minOpacity;
            
            // The ??= keeps a single scheduled item per element, so attaching again after a detach
            // does not add a second updater.
            periodicUpdate ??= schedule.Execute(PeriodicUpdate).Every(0);
        }

        private IVisualElementScheduledItem periodicUpdate;

        private void PeriodicUpdate()
        {
            var now = GetTime();
            var delta = now - lastUpdateTime;
            lastUpdateTime = now;
            
            var opacityDelta = maxOpacity - minOpacity;

            // Equal or inverted bounds, or a non-positive duration, freeze the current opacity;
            // lastUpdateTime has already advanced, so resuming later causes no jump.
            if (opacityDelta <= 0 || pulseDuration <= 0)
            {
                return;
            }
            
            // With the defaults, (1 - 0.3) / 1 gives 0.7 per second, so a 0.1 s pass moves opacity
            // by 0.07.
            var speed = opacityDelta / pulseDuration;
            var opacity = style.opacity.value;
            
            if (increasing)
            {
                opacity += speed * delta;
                if (opacity >= maxOpacity)
                {
                    opacity = maxOpacity;
                    increasing = false;
                }
            }
            else
            {
                opacity -= speed * delta;
                if (opacity <= minOpacity)
                {
                    opacity = minOpacity;
                    increasing = true;
                }
            }

            style.opacity = opacity;
        }

        /// <summary>
        /// Time.time is scaled game time, so the pulse stops while the time scale is zero.
        /// </summary>
        private float GetTime() => Time.time;
    }
}
