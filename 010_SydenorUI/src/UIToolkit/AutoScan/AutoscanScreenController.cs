/*
 * Runs one autoscan for AutoscanScreen and decides where to go when it ends. Start skips scanning
 * when the device set already has a device or the adapter is not on; otherwise it creates a scan
 * controller whose completion callback ends the screen. Cancel and completion both end in Finish.
 * Finish closes the screen and passes the cancelled flag to the caller's callback, or opens the
 * devices screen when there is no callback.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Device.Autoscan.Model;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.DeviceSet;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device;
using Sydenor.UI.UIToolkit.Device;

namespace Sydenor.UI.UIToolkit.AutoScan
{
    public class AutoscanScreenController : UitkScreenController
    {
        /// <summary>
        /// Defaults to General when Set is never called.
        /// </summary>
        public AutoscanStartFromType CallerActionType { get; set; } = AutoscanStartFromType.General;
        public Action StartTrainingAction { get; set; }

        private AutoscanScreen screen;

        private Backend.Device.Autoscan.AutoscanController scanController;

        private DeviceSetManager deviceSetManager;

        private Action<bool> onFinished;

        protected override void Awake()
        {
            base.Awake();
            SetCrashHandlerScreenName("auto_scan");
            deviceSetManager = IoC.Get<DeviceSetManager>();
            screen = baseScreen as AutoscanScreen;
            gameObject.AddComponent<DeviceAdapterStatusController>();
            gameObject.AddComponent<BlePermissionController>();
        }
        
        /// <summary>
        /// Must be called before Start runs, because Start passes CallerActionType to the scan
        /// controller.
        /// </summary>
        public void Set(AutoscanStartFromType callerActionType, Action startTrainingAction = null, Action<bool> onFinished = null)
        {
            CallerActionType = callerActionType;
            StartTrainingAction = startTrainingAction;
            this.onFinished = onFinished;
        }

        protected void Start()
        {
            // With a device already configured, no scan runs, and the screen finishes as completed
            // rather than cancelled.
            if (deviceSetManager.DeviceSet.HasAnyDevice())
            {
                AutoscanCompleted();
                return;
            }

            // A scan runs only while the adapter state is On; any other state finishes at once as
            // completed.
            if (deviceSetManager.DeviceAdapter.State == Backend.Device.DeviceAdapterState.On)
            {
                scanController = new Backend.Device.Autoscan.AutoscanController(
                    AutoscanCompleted,
                    CallerActionType
                );
            }
            else
            {
               AutoscanCompleted();
            }
        }

        protected void OnDestroy()
        {
            // Disposes the scan when the screen object is destroyed; nothing is disposed if no
            // scan was ever created.
            scanController?.Dispose();
        }

        public void Cancel()
        {
            scanController?.Cancel();
            Finish(true);
        }

        private void AutoscanCompleted()
        {
            Finish(false);
        }

        private void Finish(bool cancelled)
        {
            // The screen is closed before any follow-up runs, whichever path the follow-up takes.
            screen.Close();
            
            if (onFinished != null)
            {
                // A supplied callback replaces the default devices screen, so the caller decides
                // what comes next.
                onFinished(cancelled);
                return;
            }
            
            var devicesScreen = Screens.Create<DevicesScreen>();
            // The ready flag is ignored here: the start-training action runs on every save and
            // close.
            devicesScreen.OnSaveAndClose = (_) => 
            {
                StartTrainingAction?.Invoke();
            };
            
            Screens.Push(devicesScreen);
        }
    }
}
