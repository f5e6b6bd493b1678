/*
 * Renders a compact "ridden / available" distance readout for the reverse-trial free tier,
 * refreshed about every 33 ms by the registered update function. The widget starts hidden, and it
 * stays untouched until Init supplies a controller. After that, each tick either hides it, when
 * the controller says not to update, or writes both distances in the user's unit system and shows
 * it.
 */
using System;
using Sydenor.Backend.Utils;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Units;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.FreeTier
{
    public class FreeTierFocusModeWidget : UitkTemplateScript
    {
        private readonly Label progressLabel;

        private ReverseTrialController controller;

        public FreeTierFocusModeWidget(VisualElement root) : base(root)
        {
            progressLabel = root.AssertQ<Label>("ProgressLabel");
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
            var units = UnitFormatter.FormatUnit(UnitSystem == UnitSystem.Metric ? Unit.Kilometer : Unit.Mile);
            
            // The {0:0} format rounds to whole units. For example, 12.46 ridden of 50.0 available
            // reads "12 / 50" followed by the formatted kilometre or mile unit.
            progressLabel.text = string.Format("{0:0} / {1:0} {2}", metersRidden, totalMetersAvailable, units);
            Root.SetDisplay(true);
        }
    }
}
