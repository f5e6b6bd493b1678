/*
 * Shows a running cooldown timer with a finish button and a shifting widget. The constructor looks
 * up the elements, shows a formatted zero and registers a one-second refresh. Init wires the
 * finish button, stores the cooldown training and makes the widget visible. Until Init stores a
 * training, the refresh does nothing, so the label keeps the formatted zero.
 */
using System;
using Sydenor.Backend.Training.Route;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Shifting;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.FocusMode
{
    public class FocusModeCooldownWidget : UitkTemplateScript
    {
        private readonly Label timeLabel;
        private readonly Button finishButton;
        private readonly ShiftingWidget shiftingWidget;
        private CooldownTraining cooldownTraining;

        public FocusModeCooldownWidget(VisualElement root) : base(root)
        {
            timeLabel = Root.AssertQ("Timer").AssertQ<Label>("Value");
            finishButton = Root.AssertQ<Button>("FinishButton");
            shiftingWidget = new ShiftingWidget(Root.AssertQ("ShiftingWidget"));
            timeLabel.text = TimeFormatter.Format(0);

            // With a one-second interval the label can lag the training time by up to a second.
            RegisterUpdateFunc(CooldownUpdate, TimeSpan.FromSeconds(1));
        }

        public void Init(CooldownTraining cooldown, Action finish)
        {
            // The finish callback is passed through HideAnd rather than being attached directly to
            // the button.
            finishButton.Clicked(() => HideAnd(finish));
            shiftingWidget.Init();
            cooldownTraining = cooldown;
            SetDisplay(true);
        }

        private void CooldownUpdate()
        {
            // The refresh is registered in the constructor, before Init, so it can run while no
            // training is set yet.
            if (cooldownTraining == null)
                return;

            timeLabel.text = TimeFormatter.Format(cooldownTraining.Time);
        }
    }
}
