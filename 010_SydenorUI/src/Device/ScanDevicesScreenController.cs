/*
 * Drives the device scan screen. It keeps the adapter scanning while the list is ready and relays
 * connection progress from the list to the screen and the selected-device panel. It stops scanning
 * when the screen closes, is destroyed, or opens the calibration, trainer selection or debug
 * screens. It relies on ScanDevicesScreenBase assigning ScanListViewController and
 * SelectedDeviceViewController in Initialize, before this component's Start subscribes to their
 * events.
 */
using Caliburn.Micro;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Analytics;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Training;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Device.ClassicTrainers;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.UI;

namespace Sydenor.UI.Device
{
    public class ScanDevicesScreenController : AppScreenController
    {
        /// <summary>
        /// Set once through SetSourceType; TryDisconnectDevice checks it for controllable trainers.
        /// </summary>
        DeviceSourceType type;

        DeviceSetManager deviceSetManager;
        ScanDevicesScreenBase scanScreen;
        TrainingManager trainingManager;
        ISensorAnalyticsManager sensorAnalyticsManager;

        public ScanListViewController ScanListViewController { get; set; }
        public SelectedDeviceViewController SelectedDeviceViewController { get; set; }

        protected override void Awake()
        {
            base.Awake();
            SetCrashHandlerScreenName("scan_devices");

            deviceSetManager = IoC.Get<DeviceSetManager>();
            trainingManager = IoC.Get<TrainingManager>();
            sensorAnalyticsManager = IoC.Get<ISensorAnalyticsManager>();
            AddComponent<DeviceAdapterStatusController>();
        }

        protected override void Start()
        {
            base.Start();
            scanScreen = GetScreen<ScanDevicesScreenBase>();
            ScanListViewController.OnConnectingDeviceChanged += ScanListViewControllerOnConnectingDeviceChanged;
            SelectedDeviceViewController.OnDisplayAllSensorsClick += SelectedDeviceViewControllerOnDisplayAllSensorsClick;
        }

        public override void OnAppear(bool pushed)
        {
            base.OnAppear(pushed);
            if (pushed)
            {
                sensorAnalyticsManager.ScanStarted();
            }
        }

        /// <summary>
        /// Runs every frame and restarts scanning whenever the list is ready and the adapter is
        /// idle, so a scan stopped on navigating away resumes once this component updates again. It
        /// also shows continue only while a device is connected.
        /// </summary>
        void Update()
        {
            if (ScanListViewController.ReadyToReceiveDeviceInfoData && !deviceSetManager.DeviceAdapter.IsScanning)
            {
                deviceSetManager.DeviceAdapter.StartScan();
            }

            scanScreen.ShowContinueButton(SelectedDeviceViewController.DeviceConnected());
        }

        protected override void OnDestroy()
        {
            // Scanning stops and removed devices are released only when the adapter state is
            // known; the event handlers are unhooked in either case.
            if (deviceSetManager.DeviceAdapter.State != DeviceAdapterState.Unknown)
            {
                deviceSetManager.ReleaseRemovedDevices();
                deviceSetManager.DeviceAdapter.StopScan();
            }   
            
            ScanListViewController.OnConnectingDeviceChanged -= ScanListViewControllerOnConnectingDeviceChanged;
            SelectedDeviceViewController.OnDisplayAllSensorsClick -= SelectedDeviceViewControllerOnDisplayAllSensorsClick;
            base.OnDestroy();
        }

        public override void OnClose()
        {
            base.OnClose();
            TryStopDeviceScan();
        }

        /// <summary>
        /// Hides the overlay first, which rebuilds navigation, then tells the list to drop the
        /// pending connection.
        /// </summary>
        public void CancelConnectingToDevice()
        {
            scanScreen.ShowConnectingProgress(false);
            ScanListViewController.CancelConnectingToDevice();
        }

        public void SetSourceType(DeviceSourceType value)
        {
            type = value;
            ScanListViewController.SetSourceType(type);
            SelectedDeviceViewController.SetSourceType(type);
        }

        public void NavigateToCalibrationScreen(BaseDevice device)
        {
            var screen = UIRect.Create<CalibrationScreen>();
            screen.Controller.SetDevice(device);
            Screens.Push(screen);
            TryStopDeviceScan();
        }

        /// <summary>
        /// finalSuccessAction is passed on to the trainer selection screen.
        /// </summary>
        public void NavigateToTrainerSelectionScreen(System.Action finalSuccessAction)
        {
            ScreensHelper.ShowClassicTrainerSelectionScreen(deviceSetManager, finalSuccessAction);
            TryStopDeviceScan();
        }
        
        public void NavigateToDebugScreen(BaseDevice device)
        {
            var screen = UIScreen.Create<DebugScreen>();
            Screens.Push(screen);
            TryStopDeviceScan();
        }

        /// <summary>
        /// Disconnecting is refused while any race training exists whose online race allows only
        /// smart trainers and this screen lists controllable devices; a warning toast is shown and
        /// the screen stays open. Otherwise the selected device is removed and the screen closes.
        /// </summary>
        public void TryDisconnectDevice()
        {
            var raceTraining = trainingManager.GetTraining<RaceTraining>(t => t.OnlineRace.IsOnlySmartTrainers);
            if (raceTraining != null && type == DeviceSourceType.CyclingControllable)
            {
                new Toast(Backend.Translation.I18n.Training.Get("onlineRaceTrainerCanNotBeDisconnectedWarn"), ToastStyle.Warning).Show(null, true);
            }
            else
            {
                SelectedDeviceViewController.RemoveDevice();
                scanScreen.Close();
            }
        }

        /// <summary>
        /// Calls StopScan only while the adapter is scanning.
        /// </summary>
        void TryStopDeviceScan()
        {
            if (deviceSetManager.DeviceAdapter.IsScanning)
            {
                deviceSetManager?.DeviceAdapter?.StopScan();
            }
        }

        void SelectedDeviceViewControllerOnDisplayAllSensorsClick()
        {
            ScanListViewController.ShowAllDevices();
            scanScreen.UpdateNavigation();
        }

        /// <summary>
        /// A non-null pending device means a connection has started, so the overlay is shown; null
        /// hides it. The panel receives the same device, including null.
        /// </summary>
        void ScanListViewControllerOnConnectingDeviceChanged(BaseDevice pendingDevice, DeviceConnectionChangeReason reason)
        {
            scanScreen.ShowConnectingProgress(pendingDevice != null);
            SelectedDeviceViewController.SetPendingConnectionDevice(pendingDevice);
        }
    }
}
