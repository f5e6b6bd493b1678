/*
 * Creates a new lap through a caller-supplied factory, either on a button click or when a CompApp
 * CreateLap action message arrives. Whether the button is displayed depends on the mode flags
 * passed to Init and on the ride screen customization's climb widget setting. Whether it is
 * enabled depends on the training: only a RouteTraining enables it, and Update then keeps it
 * soft-enabled only while that training is Running. Init or MockInit must set the customization
 * manager before visibility is computed with customization allowed.
 */
using System;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Laps
{
    public class LapButtonWidget : UitkTemplateScript, IHandle<CompAppActionMessage>, ITrainingScreenWidget, ICustomizableMock, ICustomizableAffected
    {
        private RouteTraining training;
        private TrainingState currentTrainingState;
        private Func<Lap> createLapAction;
        private bool lapButtonDisabledByMode;
        private bool allowCustomization;
        [CanBeNull]
        private IRideScreenCustomizationManager customizationManager;
        private RideScreenVariant rideScreenVariant;
        private readonly Button lapButton;
        /// <summary>
        /// With customization disallowed the button is always allowed; otherwise the climb widget
        /// setting for the current variant decides, which needs customizationManager set.
        /// </summary>
        private bool LapButtonAllowed => !allowCustomization || customizationManager.GetClimbWidget(rideScreenVariant).LapButtonVisibility;
        
        public LapButtonWidget(VisualElement root) : base(root)
        {
            lapButton = root.AssertQ<Button>("LapButton");
            
            lapButton.Clicked(CreateLap, "new-lap");
        }

        public void SetTraining(ITraining trainingToSet)
        {
            // Any training that is not a RouteTraining becomes null, which soft-disables the
            // button and stops Update from tracking state.
            training = trainingToSet as RouteTraining;
            lapButton.SetSoftEnabled(training != null);
        }

        public void Init(Func<Lap> lapAction, bool isMultilap, bool isTutorial, [NotNull] IRideScreenCustomizationManager manager, RideScreenVariant variant, bool allowCustomization = true)
        {
            rideScreenVariant = variant;
            customizationManager = manager;
            createLapAction = lapAction;
            // Multilap or tutorial mode hides the button whatever the customization says.
            lapButtonDisabledByMode = isMultilap | isTutorial;
            this.allowCustomization = allowCustomization;
            
            UpdateVisibility();
        }

        protected override void Update()
        {
            base.Update();
            
            // Nothing to track without a route training, or while the button is not visible.
            if (training == null || !lapButton.visible) return;
            
            var state = training.State;
            // The last seen state is cached so the enabled flag is only touched when the state
            // changes.
            if (state == currentTrainingState) return;

            currentTrainingState = state;
            lapButton.SetSoftEnabled(currentTrainingState == TrainingState.Running);
        }
        
        private void UpdateVisibility() => lapButton.SetDisplay(!lapButtonDisabledByMode && LapButtonAllowed);
        
        private void CreateLap()
        {
            // Before Init the factory is null and clicks or remote actions do nothing.
            createLapAction?.Invoke();
        }

        void IHandle<CompAppActionMessage>.Handle(CompAppActionMessage message)
        {
            // Only the CreateLap action is handled; every other CompApp action is ignored.
            if (message.Action != CompAppIncomingActionType.CreateLap) return;
            
            CreateLap();
        }

        void ICustomizableMock.MockInit(RideScreenVariant variant)
        {
            rideScreenVariant = variant;
            // The mock resolves the manager from the IoC container; allowCustomization keeps its
            // current value, false unless Init set it otherwise.
            customizationManager = Caliburn.Micro.IoC.Get<IRideScreenCustomizationManager>();
            
            UpdateVisibility();
        }

        void ICustomizableAffected.OnCustomizeUpdate() => UpdateVisibility();
    }
}
