/*
 * Shows a drafting readout during a ride: a rider marker placed along a bar by the drafting
 * factor, a quality label and the power saved, in watts or percent. SetRider supplies the
 * controller that Init's 500 ms update reads. Each update hides the widget when no controller is
 * set, drafting is inactive or the widget is disabled. The customization hooks either fill the
 * widget with fixed preview values or re-read the unit setting after an edit.
 */
using System;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Training.Drafting.Customization;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using PeldaRia.Utils.Formatters;

namespace Sydenor.UI.UIToolkit.Training.Drafting
{
    public class DraftingWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableEditation, ICustomizableAffected, ICustomizableMock
    {
        private enum DraftingIndicator
        {
            NotSet,
            Poor,
            Good,
            Great,
            Perfect
        }
        
        /// <summary>
        /// Upper bounds for the quality bands: below 0.2 is Poor, below 0.6 Good, below 0.9 Great,
        /// and anything else Perfect.
        /// </summary>
        private const float DraftingFactorPoorThreshold = 0.2f;
        private const float DraftingFactorGoodThreshold = 0.6f;
        private const float DraftingFactorGreatThreshold = 0.9f;
        
        private readonly string draftingLabelTextPoor;
        private readonly string draftingLabelTextGood;
        private readonly string draftingLabelTextGreat;
        private readonly string draftingLabelTextPerfect;
        
        private bool enabled;
        private DraftingController draftingController;
        private readonly IRideScreenCustomizationManager customizationManager;
        /// <summary>
        /// Starts as NotSet, so the first real band always counts as a change and sets the CSS
        /// class and label.
        /// </summary>
        private DraftingIndicator draftingIndicator;
        private string draftingIndicatorText;
        private RideScreenVariant rideScreenVariant;
        private DraftingUnit draftingUnit;
        
        private readonly Image rider;
        private readonly Label draftingValue;

        public DraftingWidget(VisualElement root) : base(root)
        {
            customizationManager = Caliburn.Micro.IoC.Get<IRideScreenCustomizationManager>();
            draftingValue = root.AssertQ<Label>("DraftingValue");
            rider = root.AssertQ<Image>("Rider");

            // Localized labels are read once here and reused on every update.
            draftingLabelTextPoor = I18n.Get("InRideDraftingIndicatorPoorLabel");
            draftingLabelTextGood = I18n.Get("InRideDraftingIndicatorGoodLabel");
            draftingLabelTextGreat = I18n.Get("InRideDraftingIndicatorGreatLabel");
            draftingLabelTextPerfect = I18n.Get("InRideDraftingIndicatorPerfectLabel");
        }
        
        public void Init(RideScreenVariant variant, bool isEnabled)
        {
            rideScreenVariant = variant;
            enabled = isEnabled;

            // The unit is read from the Route variant's customization, not from the variant passed
            // in.
            draftingUnit = customizationManager.GetDraftingWidget(RideScreenVariant.Route).IndicatorUnit;

            RegisterUpdateFunc(UpdateWidget, TimeSpan.FromMilliseconds(500));
            SetDisplay(false);
        }

        void ICustomizableMock.MockInit(RideScreenVariant variant)
        {
            SetDisplay(true);
            FillWithMockedData();
        }

        public void SetRider(BaseRouteRider trainingToSet)
        {
            draftingController = trainingToSet?.DraftingController;
        }

        private void UpdateWidget()
        {
            // Reads the field once, so the null check and every later use see the same controller
            // even if SetRider replaces it.
            var draftingController = this.draftingController;

            if (draftingController != null && draftingController.IsDraftingActive && enabled)
            {
                SetDisplay(true);
            }
            else
            {
                SetDisplay(false);
                return;
            }

            // A NaN factor hides only the marker; the widget stays shown and keeps its last text.
            if (float.IsNaN(draftingController.Factor))
            {
                rider.visible = false;
                return;
            }

            rider.visible = true;
            var draftingFactor = draftingController.Factor;

            // A strong single drafting source lifts the shown value: with Factor 0.5 and
            // MaxSingleDraftingFactor 0.95, the value becomes 0.95, so the marker sits at 95% and
            // the band is Perfect.
            if (draftingController.MaxSingleDraftingFactor >= DraftingFactorGreatThreshold)
            {
                draftingFactor = UnityEngine.Mathf.Max(draftingFactor, draftingController.MaxSingleDraftingFactor);
            }

            // A factor of 0..1 maps to a 0–100% left offset inside the marker's parent.
            rider.style.left = new Length(draftingFactor * 100, LengthUnit.Percent);

            var drafting = draftingFactor switch
            {
                < DraftingFactorPoorThreshold => DraftingIndicator.Poor,
                < DraftingFactorGoodThreshold => DraftingIndicator.Good,
                < DraftingFactorGreatThreshold => DraftingIndicator.Great,
                _ => DraftingIndicator.Perfect
            };

            // The CSS class is the lowercase band name, such as "good". The old class is removed
            // before the new one is added, so only one band class is applied, and the label is
            // looked up only when the band changes.
            if (draftingIndicator != drafting)
            {
                draftingValue.RemoveFromClassList(draftingIndicator.ToString().ToLower());
                draftingIndicator = drafting;
                draftingValue.AddToClassList(draftingIndicator.ToString().ToLower());
                draftingIndicatorText = draftingIndicator switch
                {
                    DraftingIndicator.Poor => draftingLabelTextPoor,
                    DraftingIndicator.Good => draftingLabelTextGood,
                    DraftingIndicator.Great => draftingLabelTextGreat,
                    _ => draftingLabelTextPerfect
                };
            }

            // The percent is truncated, not rounded: 12.7 is shown as "12 %".
            var indicatorValue = draftingUnit == DraftingUnit.Watt
                ? Units.FormatPower(draftingController.PowerSaving)
                : $"{(int)draftingController.PowerPercentSaving} %";
            draftingValue.text = $"{draftingIndicatorText} {indicatorValue}";
        }

        void ICustomizableEditation.OnCustomizeEdit()
        {
            var screen = UitkScreensManager.Instance
                .InstantiateScreen<DraftingWidgetCustomizationScreen>();
            // The callback reruns MockInit, so the preview is rebuilt after the customization
            // screen is used.
            screen.Init(rideScreenVariant, () => ((ICustomizableMock)this).MockInit(rideScreenVariant));
            Screens.Push(screen);
        }

        void ICustomizableEditation.OnCustomizeReset()
        {
            // Reset restores only the indicator unit, taking it from the variant's default
            // customization.
            customizationManager.SetDraftingWidget(rideScreenVariant, ds =>
            {
                var defaults = DraftingWidgetCustomization.CreateDefault(rideScreenVariant);
                ds.IndicatorUnit = defaults.IndicatorUnit;
            });
        }

        void ICustomizableAffected.OnCustomizeUpdate()
        {
            draftingUnit = customizationManager.GetDraftingWidget(RideScreenVariant.Route).IndicatorUnit;
        }

        /// <summary>
        /// Preview content shows the Great class and label with a fixed value. The current band
        /// class is removed first, but draftingIndicator itself is left unchanged.
        /// </summary>
        private void FillWithMockedData()
        {
            draftingValue.RemoveFromClassList(draftingIndicator.ToString().ToLower());
            draftingValue.AddToClassList(DraftingIndicator.Great.ToString().ToLower());
            draftingIndicatorText = draftingLabelTextGreat;
            var indicatorValue = customizationManager.GetDraftingWidget(RideScreenVariant.Route).IndicatorUnit == DraftingUnit.Watt
                ? Units.FormatPower(42.0).ToUpper()
                : "11 %";
            draftingValue.text = $"{draftingIndicatorText} {indicatorValue}";
        }
    }
}
