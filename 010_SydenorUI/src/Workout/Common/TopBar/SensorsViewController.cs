/*
 * Polls the device, user and network managers every half second and pushes the results into the
 * SensorsView on the same object. OnEnable schedules the repeating UpdateValues call, and
 * OnDisable and OnDestroy cancel it. Start runs one update straight away and forces a layout, so
 * values appear before the first tick. Awake resolves the managers and the view, and every update
 * depends on them.
 */
using System;
using JetBrains.Annotations;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.NetworkChecking;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device;
using Sydenor.UI.Device.Extensions;
using PeldaRia.UI.Controller;

namespace Sydenor.UI.Workout.Common.TopBar
{
    public class SensorsViewController : ViewController
    {
        private DeviceSetManager deviceSetManager;
        private IUserProfileManager userProfileManager;
        private INetworkCheckingManager networkCheckingManager;
        private SensorsView view;
        private static readonly TimeSpan UpdateInterval = TimeSpan.FromSeconds(0.5);
        
        protected override void Awake()
        {
            base.Awake();
            deviceSetManager = Caliburn.Micro.IoC.Get<DeviceSetManager>();
            userProfileManager = Caliburn.Micro.IoC.Get<IUserProfileManager>();
            networkCheckingManager = Caliburn.Micro.IoC.Get<INetworkCheckingManager>();
            view = GetComponent<SensorsView>();
        }

        private void OnEnable()
        {
            var interval = (float)UpdateInterval.TotalSeconds;
            // InvokeRepeating waits one interval before its first call, so the first scheduled
            // update comes 0.5 s after enabling; Start fills that gap.
            InvokeRepeating(nameof(UpdateValues), interval, interval);
        }

        protected override void Start()
        {
            base.Start();

            UpdateValues();
            view.NeedsLayoutChildren = true;
            view.LayoutChildrenIfNeeded();
        }

        private void OnDisable()
        {
            CancelInvoke(nameof(UpdateValues));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            CancelInvoke(nameof(UpdateValues));
        }

        private void UpdateValues()
        {
            view.UpdateNetworkConnection(networkCheckingManager.CurrentStatus.IsNetworkConnected);
            view.UpdateTrainerReady(deviceSetManager.BikeDeviceSet.ReadyForTraining);
            UpdateAttributeValue(UiSydenorAttribute.Power);
            UpdateAttributeValue(UiSydenorAttribute.Cadence);
            UpdateAttributeValue(UiSydenorAttribute.HeartRate);
        }
        
        private void UpdateAttributeValue(UiSydenorAttribute attribute)
        {
            // The current reading for the attribute is computed from the user's profile and zones,
            // and connected reports whether a source supplies it. The icon receives both.
            double value = deviceSetManager.GetCurrentValue(attribute, userProfileManager.GetUser(), userProfileManager.GetUserZones(), out var connected);
            view.UpdateSensorIcon(attribute, connected, value);
        }
        
        [UsedImplicitly]
        public void GoToSensorsScreen()
        {
            Screens.Push(PairedDevicesScreenFactory.CreateScreen());
        }
    }
}
