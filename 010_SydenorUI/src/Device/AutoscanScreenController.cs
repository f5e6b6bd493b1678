/*
 * Drives the device search screen. When the device adapter is on, it starts a scan. Whether the
 * scan completes, the user cancels or the adapter is off, it closes the screen and pushes the
 * paired devices screen. Awake resolves the DeviceSetManager and attaches adapter status and
 * Bluetooth permission helpers, and Start wires the screen's CloseAction to cancellation.
 */
using Sydenor.Backend.Device.Autoscan;
using Sydenor.Backend.Device.Autoscan.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.Backend.DeviceSet;
using Caliburn.Micro;
using Sydenor.Backend.Device;
using Debug = UnityEngine.Debug;

namespace Sydenor.UI.Device
{
	public class AutoscanScreenController : AppScreenController
	{
		private AutoscanScreen screen;
		private AutoscanController scanController;
		private DeviceSetManager deviceSetManager;

		public System.Action StartTrainingAction { get; set; }

		/// <summary>
		/// Read only in Start, where it is passed to the AutoscanController constructor, so it must
		/// be set before Start runs.
		/// </summary>
		public AutoscanStartFromType CallerActionType { get; set; } = AutoscanStartFromType.FindDeviceAtLogin;

		protected override void Awake()
		{
			base.Awake();

			SetCrashHandlerScreenName("auto_scan");
			
			deviceSetManager = IoC.Get<DeviceSetManager>();
			AddComponent<DeviceAdapterStatusController>();
			AddComponent<BlePermissionController>();
		}

		protected override void Start()
		{
			base.Start();
			screen = GetComponent<AutoscanScreen>();
			screen.CloseAction += Cancel;

			// With the adapter in any state other than On, no scan is created and the user goes
			// straight to the paired devices screen.
			if (deviceSetManager.DeviceAdapter.State == DeviceAdapterState.On)
			{
				scanController = new AutoscanController(AutoscanCompleted, CallerActionType);
			}
			else
			{
				AutoscanCompleted();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Null when the adapter was not on at Start, because then no scan was created.
			scanController?.Dispose();
		}

		private void Cancel()
		{
			scanController?.Cancel();
			NavigatePairedDevicesScreen();
		}

		private void AutoscanCompleted()
		{
			NavigatePairedDevicesScreen();
		}

		private void NavigatePairedDevicesScreen()
		{
			screen.Close();
			Screens.Push(PairedDevicesScreenFactory.CreateScreen(StartTrainingAction, false));
		}
	}
}
