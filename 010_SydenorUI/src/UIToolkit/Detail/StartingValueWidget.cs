/*
 * A numeric stepper bound to a template: minus and plus buttons change a float by a short or long
 * step, clamp it to a range, show it through a caller-supplied formatter and raise ValueChanged
 * only when the value really moves. The constructor wires the buttons, but Init has to run before
 * any click, because ModifyValue reads the range, steps and formatter that only Init sets.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class StartingValueWidget : UitkTemplateScript
    {
        /// <summary>
        /// Milliseconds, converted to TimeSpan and passed to Clicked together with both step
        /// actions for each button.
        /// </summary>
        private const double RepeatedActionDelay = 1000;
        private const double RepeatedActionInterval = 200;
        
        private readonly Label valueLabel;
        private float currentValue;
        private float minValue;
        private float maxValue;
        private float stepValue;
        private float longStepValue;
        private Func<float, string> formatter;

        public float CurrentValue => currentValue;
        public Action<float> ValueChanged { get; set; }

        public StartingValueWidget(VisualElement root)
            : base(root)
        {
            var minusButton = root.AssertQ<Button>("MinusButton");
            var plusButton = root.AssertQ<Button>("PlusButton");
            valueLabel = root.AssertQ<Label>("ValueLabel");

            minusButton.Clicked(
                () => ModifyValue(-stepValue), 
                () => ModifyValue(-longStepValue), 
                TimeSpan.FromMilliseconds(RepeatedActionDelay), 
                TimeSpan.FromMilliseconds(RepeatedActionInterval));

            plusButton.Clicked(
                () => ModifyValue(stepValue), 
                () => ModifyValue(longStepValue), 
                TimeSpan.FromMilliseconds(RepeatedActionDelay),
                TimeSpan.FromMilliseconds(RepeatedActionInterval));
        }

        public void Init(
            float startingValue, 
            float minValue, 
            float maxValue, 
            float stepValue,
            float longStepValue,
            Func<float, string> formatter)
        {
            // The starting value is displayed as given, without clamping to minValue and maxValue,
            // and no ValueChanged is raised here.
            currentValue = startingValue;
            valueLabel.text = formatter(currentValue);
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.stepValue = stepValue;
            this.longStepValue = longStepValue;
            this.formatter = formatter;
        }

        private void ModifyValue(float delta)
        {
            var prevValue = currentValue;
            // Example: current 9.5, max 10, step 1 gives 10; a further plus press clamps back to
            // 10, so the label is rewritten but the check below suppresses the event.
            currentValue = Mathf.Clamp(currentValue + delta, minValue, maxValue);
            valueLabel.text = formatter(currentValue);

            if (!Mathf.Approximately(prevValue, currentValue))
            {
                ValueChanged?.Invoke(currentValue);
            }
        }
    }
}
