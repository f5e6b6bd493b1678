/*
 * Shows or hides the pause button according to the ride-screen customization settings, and passes
 * clicks to whatever callback is in OnPauseClicked. The constructor resolves a customization
 * manager from the IoC container. Init or MockInit then replaces that manager and sets the screen
 * variant before the first visibility update, and OnCustomizeUpdate re-reads the setting whenever
 * customization changes.
 */
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Pause
{
    public class PauseButtonWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableMock, ICustomizableAffected
    {
        private Backend.Training.Customization.IRideScreenCustomizationManager customizationManager;
        private Backend.Training.Customization.RideScreenVariant rideScreenVariant;

        public bool AllowCustomization { get; set; }

        /// <summary>
        /// When customization is off, the button is always shown; otherwise the manager's setting
        /// for the current variant decides.
        /// </summary>
        private bool PauseButtonAllowed =>
            !AllowCustomization || customizationManager.GetPauseButtonWidget(rideScreenVariant).PauseButtonVisibility;

        private readonly Button pauseButton;

        public System.Action OnPauseClicked { get; set; }

        public PauseButtonWidget(VisualElement root) : base(root)
        {
            customizationManager = Caliburn.Micro.IoC.Get<Backend.Training.Customization.IRideScreenCustomizationManager>();
            pauseButton = root.AssertQ<Button>("PauseButton");
            // The handler reads OnPauseClicked at click time, so the callback can be assigned or
            // swapped after construction.
            pauseButton.Clicked(() => { OnPauseClicked?.Invoke(); });
        }

        public void Init(Backend.Training.Customization.IRideScreenCustomizationManager manager,
            Backend.Training.Customization.RideScreenVariant variant, bool allowCustomization = true)
        {
            rideScreenVariant = variant;
            customizationManager = manager;
            AllowCustomization = allowCustomization;
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            pauseButton.SetDisplay(PauseButtonAllowed);
        }

        /// <summary>
        /// Unlike Init, this takes the manager from the IoC container and leaves AllowCustomization
        /// unchanged, so with its default of false the button stays visible.
        /// </summary>
        void ICustomizableMock.MockInit(Backend.Training.Customization.RideScreenVariant variant)
        {
            rideScreenVariant = variant;
            customizationManager = Caliburn.Micro.IoC.Get<Backend.Training.Customization.IRideScreenCustomizationManager>();
            UpdateVisibility();
        }

        void ICustomizableAffected.OnCustomizeUpdate()
        {
            UpdateVisibility();
        }
    }
}
