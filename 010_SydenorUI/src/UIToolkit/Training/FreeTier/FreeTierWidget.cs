/*
 * Shows reverse-trial free-tier progress as a translated caption, a one-decimal distance label and
 * a progress bar, updated roughly every 33 ms. The widget is hidden from construction, and the
 * update does nothing until Init gives it a controller. Once a controller is set, each tick hides
 * the widget when the controller reports it should not update. Otherwise it refreshes the text and
 * the bar and shows the widget.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.FreeTier
{
    public class FreeTierWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        private readonly Label progressLabel;
        private readonly ProgressBar progressBar;

        private ReverseTrialController controller;

        public FreeTierWidget(VisualElement root) : base(root)
        {
            var progressInfo = root.AssertQ("ProgressValues");
            var infoLabel = progressInfo.AssertQ<Label>("InfoLabel");
            progressLabel = progressInfo.AssertQ<Label>("ProgressLabel");
            progressBar = root.AssertQ<ProgressBar>("ProgressBar");

            infoLabel.text = I18n.Get("ReverseTrialFreeTier");
            Root.SetDisplay(false);

            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(33)); //  30FPS
        }

        public void Init(ReverseTrialController reverseTrialController)
        {
            controller = reverseTrialController;
        }

        private void SparseUpdate()
        {
            if (controller == null)
            {
                return;
            }

            if (!controller.ShouldUpdate)
            {
                Root.SetDisplay(false);
                return;
            }
            
            var metersRidden = Units.ConvertDistance(controller.MetersRidden, UnitSystem, true);
            var totalMetersAvailable = Units.ConvertDistance(controller.TotalMetersAvailable, UnitSystem, true);
            // The fraction is computed from the raw meters before unit conversion, so the bar does
            // not depend on the unit system. For example, 2500 of 10000 m gives 0.25. The float
            // cast forces fractional division, and a zero total gives infinity or NaN.
            var current = controller.MetersRidden / (float)controller.TotalMetersAvailable;
            var units = global::PeldaRia.Utils.Formatters.UnitFormatter.FormatUnit(
                UnitSystem == global::PeldaRia.Utils.Units.UnitSystem.Metric
                    ? global::PeldaRia.Utils.Units.Unit.Kilometer
                    : global::PeldaRia.Utils.Units.Unit.Mile
            );
            
            progressLabel.text = $"{metersRidden:0.0} / {totalMetersAvailable:0.0} {units}";
            // The fraction is scaled by 100, so 0.25 becomes 25. SetValueWithoutNotify moves the
            // bar without sending a change event.
            progressBar.SetValueWithoutNotify(current * 100);
            Root.SetDisplay(true);
        }
    }
}
