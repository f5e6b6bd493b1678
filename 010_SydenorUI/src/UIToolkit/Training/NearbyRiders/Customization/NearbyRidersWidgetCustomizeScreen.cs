/*
 * Lets the user pick which power unit the nearby-riders widget shows for other riders, either
 * power per weight or FTP, and previews the result in a mocked copy of the widget. LoadViews finds
 * the buttons, builds the preview and maps each unit to its option button. Init stores the variant
 * and callback, fetches the customization manager, then runs Setup, which needs those buttons and
 * the preview to exist already. Picking a unit or resetting saves through the manager at once and
 * publishes OtherRidersPowerUnitChangedMessage. Finish only calls the callback and closes, and
 * Escape closes without calling it.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.Training.Customization;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Training.Customization;
using PeldaRia.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.NearbyRiders.Customization
{
    public class NearbyRidersWidgetCustomizeScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Maps each unit to its option button so the "current" highlight can move between buttons
        /// by unit.
        /// </summary>
        private readonly Dictionary<OtherRidersPowerUnit, Button> unitOptions = new();

        [AssertNotNull]
        private IRideScreenCustomizationManager customizationManager;
        [AssertNotNull]
        private NearbyRidersWidget nearbyRidersWidget;

        [AssertNotNull]
        private Button finishButton;
        [AssertNotNull]
        private Button resetButton;
        
        [AssertNotNull]
        private Button weightedPowerSelectButton;
        [AssertNotNull]
        private Button ftpSelectButton;

        private OtherRidersPowerUnit selectedUnit;

        private RideScreenVariant rideScreenVariant;
        private Action onChanged;

        /// <summary>
        /// Number of mock riders the preview is asked to show on every reload.
        /// </summary>
        private const int DisplayLimit = 6;

        public override string AnalyticName => "nearby-riders-widget-customization";

        public void Init(RideScreenVariant variant, Action onChangedAction)
        {
            rideScreenVariant = variant;
            onChanged = onChangedAction;
            
            customizationManager = IoC.Get<IRideScreenCustomizationManager>();
            Setup();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            weightedPowerSelectButton = root.AssertQ<Button>("WeightedPowerOption");
            ftpSelectButton = root.AssertQ<Button>("FtpOption").AssertQ<Button>();

            nearbyRidersWidget = new NearbyRidersWidget(root.AssertQ("NearbyRidersWidget"));
            ((ICustomizableMock)nearbyRidersWidget).MockInit(rideScreenVariant);
            
            // Cleared first because Dictionary.Add throws on a duplicate key if the views load
            // again.
            unitOptions.Clear();
            unitOptions.Add(OtherRidersPowerUnit.PowerPerWeight, weightedPowerSelectButton);
            unitOptions.Add(OtherRidersPowerUnit.Ftp, ftpSelectButton);
            
            var saveButtons = root.AssertQ("SaveButtons");
            finishButton = saveButtons.AssertQ<Button>("FinishButton");
            resetButton = saveButtons.AssertQ<Button>("ResetButton");

            finishButton.Clicked(Finish);
            resetButton.Clicked(ResetChanges);
        }

        private void Setup()
        {
            var widgetCustomization = customizationManager.GetNearbyRidersWidget(rideScreenVariant);

            // Local copy of the saved unit; OnUnitSelected compares against it to ignore clicks on
            // the unit that is already chosen.
            selectedUnit = widgetCustomization.IndicatorUnit;
            
            SetUpUnitButtons();
            ReloadNearbyRiders();
        }

        private void ReloadNearbyRiders()
        {
            nearbyRidersWidget.MockReloadRiders(DisplayLimit);
        }

        private void ResetChanges()
        {
            // Only IndicatorUnit is taken from the defaults, so any other stored settings of the
            // customization stay as they are.
            var defaultCustomization = NearbyRidersWidgetCustomization.CreateDefault(rideScreenVariant);
            customizationManager.SetNearbyRidersWidget(rideScreenVariant, customization =>
            {
                customization.IndicatorUnit = defaultCustomization.IndicatorUnit;
            });
            
            // Setup reads the manager again, so selectedUnit already holds the reset unit when the
            // message below is sent.
            Setup();
            messenger.PublishOnUIThread(new OtherRidersPowerUnitChangedMessage(selectedUnit));
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Up from the weighted-power option goes to Finish, so vertical moves cycle through
            // Finish, FTP and weighted power.
            navigation.Default = finishButton;
            finishButton.Navigation(navigation)
                .Right(resetButton)
                .Up(ftpSelectButton);
            resetButton.Navigation(navigation)
                .Left(finishButton)
                .Up(ftpSelectButton);
            ftpSelectButton.Navigation(navigation)
                .Up(weightedPowerSelectButton)
                .Down(finishButton);
            weightedPowerSelectButton.Navigation(navigation)
                .Down(ftpSelectButton)
                .Up(finishButton);
        }
        
        public override void OnEscape()
        {
            // The callback is skipped here, but choices already saved through the manager remain
            // saved.
            Close();
        }

        private void Finish()
        {
            onChanged?.Invoke();
            Close();
        }

        private void SetUpUnitButtons()
        {
            // Clears every highlight first because Setup runs again after a reset, and the old
            // button would otherwise stay marked.
            unitOptions.ForEach(unit => unit.Value.RemoveFromClassList("current"));
            SetUpUnitButton(OtherRidersPowerUnit.PowerPerWeight);
            SetUpUnitButton(OtherRidersPowerUnit.Ftp);
        }

        private void SetUpUnitButton(OtherRidersPowerUnit type)
        {
            var button = unitOptions[type];
            if (type == selectedUnit)
            {
                button.AddToClassList("current");
            }

            button.Clicked(() => OnUnitSelected(type));
        }

        private void OnUnitSelected(OtherRidersPowerUnit type)
        {
            // Clicking the unit that is already selected does nothing: no save, no reload and no
            // message.
            if (selectedUnit == type)
                return;
            
            unitOptions[selectedUnit]?.RemoveFromClassList("current");
            unitOptions[type]?.AddToClassList("current");
            
            // The choice is saved right away, not on Finish. For example, with PowerPerWeight
            // selected, clicking FTP highlights FTP, saves Ftp, reloads the preview with six
            // riders and then publishes Ftp.
            customizationManager.SetNearbyRidersWidget(rideScreenVariant, customization =>
            {
                customization.IndicatorUnit = type;
            });
            
            // Updated after saving so the message below carries the new unit.
            selectedUnit = type;
            ReloadNearbyRiders();
            
            messenger.PublishOnUIThread(new OtherRidersPowerUnitChangedMessage(selectedUnit));
        }
    }
}
