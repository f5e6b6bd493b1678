using System;
using Caliburn.Micro;
using Sydenor.Backend.Training.Customization;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.RiderLabels
{
    /// <summary>
    /// Lets the rider switch the labels above other riders, and their power value and power bar,
    /// for one ride screen variant; each switch is saved at once, and Done reports the change.
    /// </summary>
    public class RiderLabelsCustomizationScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private IRideScreenCustomizationManager customizationManager;
        private RideScreenVariant rideScreenVariant;
        private Action onChanged;

        private Toggle visibilityToggle;
        private Toggle powerValueToggle;
        private Toggle powerBarToggle;
        private Button doneButton;

        public override string AnalyticName => "rider-labels-customization";

        /// <summary>
        /// Must run after the views are loaded, since it sets the toggles from the stored labels.
        /// </summary>
        public void Init(RideScreenVariant variant, Action onChangedAction)
        {
            rideScreenVariant = variant;
            onChanged = onChangedAction;
            customizationManager = IoC.Get<IRideScreenCustomizationManager>();

            var labels = customizationManager.GetRiderLabels(rideScreenVariant);
            visibilityToggle.SetValueWithoutNotify(labels.Visibility);
            powerValueToggle.SetValueWithoutNotify(labels.PowerValueVisibility);
            powerBarToggle.SetValueWithoutNotify(labels.PowerBarVisibility);
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            visibilityToggle = root.AssertQ<Toggle>("VisibilityToggle");
            powerValueToggle = root.AssertQ<Toggle>("PowerValueToggle");
            powerBarToggle = root.AssertQ<Toggle>("PowerBarToggle");

            visibilityToggle.RegisterValueChangedCallback(e => Save(x => x.Visibility = e.newValue));
            powerValueToggle.RegisterValueChangedCallback(e => Save(x => x.PowerValueVisibility = e.newValue));
            powerBarToggle.RegisterValueChangedCallback(e => Save(x => x.PowerBarVisibility = e.newValue));

            doneButton = root.AssertQ<Button>("DoneButton");
            doneButton.Clicked(Finish);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = doneButton;

            visibilityToggle.Navigation(navigation).Up(doneButton).Down(powerValueToggle);
            powerValueToggle.Navigation(navigation).Up(visibilityToggle).Down(powerBarToggle);
            powerBarToggle.Navigation(navigation).Up(powerValueToggle).Down(doneButton);
            doneButton.Navigation(navigation).Up(powerBarToggle).Down(visibilityToggle);
        }

        public override void OnEscape()
        {
            Close();
        }

        private void Save(Action<RiderLabelsCustomization> change)
        {
            customizationManager.SetRiderLabels(rideScreenVariant, change);
        }

        /// <summary>
        /// The change callback fires only through Done; escape closes without it, though the
        /// switches are already saved.
        /// </summary>
        private void Finish()
        {
            onChanged?.Invoke();
            Close();
        }
    }
}
