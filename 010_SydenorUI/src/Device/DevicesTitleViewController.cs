/*
 * Feeds DevicesTitleView with live data. On Start and then on every Update it reads the BLE, ANT
 * and WFTNP adapter states and pushes them to the view, and it forwards remote-controller updates
 * from InputController. It also holds the button action and reports support, visibility and the
 * connected-controller count. The view attaches this component and reads it during its own
 * Initialize, and this component finds the view with GetComponent. Everything remote-related is a
 * no-op on tvOS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Device;
using Sydenor.Backend.DeviceSet;
using Sydenor.UI.Input;
using PeldaRia.UI.Controller;
using PeldaRia.UI;
using PeldaRia.Common;

namespace Sydenor.UI.Device
{
    public class DevicesTitleViewController : ViewController
    {
        public Action RemoteControllersButtonAction { get; private set; }

        DeviceSetManager deviceSetManager;
        DevicesTitleView view;

        InputController inputController;

        protected override void Awake()
        {
            base.Awake();
            
            view = GetComponent<DevicesTitleView>();

            deviceSetManager = IoC.Get<DeviceSetManager>();

            inputController = InputController.Instance;
            // The subscription made here is removed in OnDestroy, so a destroyed title bar stops
            // receiving remote updates.
            inputController.OnRemotesUpdated += HandleRemotesUpdated;
        }

        protected override void OnDestroy()
        {
            if (inputController != null)
            {
                inputController.OnRemotesUpdated -= HandleRemotesUpdated;
                inputController = null;
            }

            base.OnDestroy();
        }

        protected override void Start()
        {
            base.Start();
            // The states are pushed once on Start so the first frame is correct, and Update then
            // repeats this every frame because adapter state changes are polled rather than
            // delivered as events.
            view.SetBleState(deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.BLE));
            view.SetAntState(deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.ANT));
            view.SetWifiState(deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.WFTNP));
        }

        protected void Update()
        {
            view.SetBleState(deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.BLE));
            view.SetAntState(deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.ANT));
            view.SetWifiState(deviceSetManager.DeviceAdapter.GetState(ConnectionInterface.WFTNP));
        }

        /// <summary>
        /// All remote-controller members below return early or report false when this is false,
        /// which is on tvOS.
        /// </summary>
        public bool SupportRemoteControllersButton => !Platform.IsTvOs;
        public bool IsRemoteControllersButtonVisible => view.RemoteControllersButton != null && view.RemoteControllersButton.Active;
        /// <summary>
        /// Counts only HID-connected devices, which the view uses for its initial label.
        /// </summary>
        public int ConnectedRemoteControllersCount => inputController.GetConnectedDevices(RemoteDeviceConnectionType.Hid).Count;
        
        /// <summary>
        /// On tvOS the action is never stored, so RemoteControllersButtonAction stays null there.
        /// </summary>
        public void SetRemoteControllersButtonAction(Action action) 
        {
            if (!SupportRemoteControllersButton)
            {
                return;
            }
            RemoteControllersButtonAction = action;
        }

        public void ShowRemoteControllersButton(bool visible)
        {
            if (!SupportRemoteControllersButton)
            {
                return;
            }
            view.SetRemoteControllersVisible(visible);
        }

        /// <summary>
        /// Uses the count of the list it receives, which the view clamps and turns into the button
        /// text and indicator colour.
        /// </summary>
        private void HandleRemotesUpdated(IReadOnlyList<IRemoteDeviceData> remotes)
        {
            if (!SupportRemoteControllersButton)
            {
                return;
            }
            view.SetConnectedRemoteControllersCount(remotes.Count);
        }
        
    }
}
