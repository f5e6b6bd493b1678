/*
 * Rotates an element continuously by writing its rotate style on every scheduler tick, adding
 * elapsed Time.time divided by SecondsPerRotation as turns. Attaching the element starts the
 * schedule, and an element that is already attached starts at construction.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements {
    public class Spinner {
        private readonly VisualElement root;

        public float SecondsPerRotation { get; set; }

        private float currentRotation;
        private float lastUpdateTime;

        public Spinner(VisualElement root, float secondsPerRotation) {
            this.root = root;
            SecondsPerRotation = secondsPerRotation;

            root.RegisterCallback<AttachToPanelEvent>(OnAttach);
            if (root.panel != null) {
                OnAttach(null);
            }
        }

        private void OnAttach(AttachToPanelEvent a) {
            // DynamicTransform tells UI Toolkit that this element's transform changes often.
            root.usageHints |= UsageHints.DynamicTransform;
            // Resetting the clock on attach keeps time spent detached from being added as one
            // sudden jump.
            lastUpdateTime = GetTime();
            // One scheduled update serves every attach; the scheduler skips it while detached.
            periodicUpdate ??= root.schedule.Execute(PeriodicUpdate).Every(0);
            PeriodicUpdate();
        }

        private IVisualElementScheduledItem periodicUpdate;

        private void PeriodicUpdate() {
            float deltaTime = GetTime() - lastUpdateTime;
            // For example, 0.5 s elapsed at 2 s per rotation adds 0.25 turns.
            var rotationDelta = deltaTime / SecondsPerRotation;
            currentRotation += rotationDelta;

            root.style.rotate = new StyleRotate(new Rotate(new Angle(currentRotation, AngleUnit.Turn)));

            lastUpdateTime = GetTime();
        }

        private float GetTime() {
            return Time.time;
        }

        public static void Spin(VisualElement root, float secondsPerRotation) {
            // No reference needs to be kept, because the registered callback and the scheduled
            // item keep the Spinner running.
            new Spinner(root, secondsPerRotation);
        }
    }
}
