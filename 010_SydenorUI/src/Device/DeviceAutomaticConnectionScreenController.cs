/*
 * Drives the automatic connection flow. On Start it creates an AutoscanController limited to one
 * source type with a completion callback, then shows the connecting view. On completion it looks
 * that source up in the device set: a device shows the connected view with its name; no device
 * clears the source and shows the error view. Manual selection, close and destroy all cancel any
 * scan still running, and manual selection also clears the source before pushing the
 * paired-devices screen.
 */
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Autoscan;
using Sydenor.Backend.Device.Autoscan.Model;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Training.Command;

namespace Sydenor.UI.Device
{
	public class DeviceAutomaticConnectionScreenController : AppScreenController
	{
		private DeviceSetManager deviceSetManager;

		private DeviceAutomaticConnectionScreenBase screen;

		private AutoscanController autoscanController;

		private IFeatureFlagManager featureFlagManager;

		protected override void Awake()
		{
			base.Awake();
			// Fetched from the same GameObject the screen added this component to.
			screen = GetComponent<DeviceAutomaticConnectionScreenBase>();
			deviceSetManager = Caliburn.Micro.IoC.Get<DeviceSetManager>();
			featureFlagManager = Caliburn.Micro.IoC.Get<IFeatureFlagManager>();
			AddComponent<BlePermissionController>();
		}

		protected override void Start()
		{
			base.Start();
			Connect();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			CancelAndDisposeAutoscan();
		}

		public void SkipSelectManually()
		{
			CancelAndDisposeAutoscan();
			RemoveDevice();
			screen.Close();
			Screens.Push(PairedDevicesScreenFactory.CreateScreen());
		}

		public void StartFirstRide()
		{
			// With the flag on, continuing just closes the screen; otherwise a tutorial command is
			// dispatched and this screen is not closed here.
			if (featureFlagManager.GetBool(FeatureFlag.DesignThreeFor2024))
			{
				Close();
				return;
			}

			UIController.Instance.AppCommandDispatcher.Dispatch(new StartTutorialCommand());
		}

		public void Close()
		{
			CancelAndDisposeAutoscan();
			screen.Close();
		}

		private void CancelAndDisposeAutoscan()
		{
			// Makes repeated calls harmless. The field is null before Connect, and a disposed scan
			// is not cancelled again; for example, Close followed by OnDestroy reaches here twice.
			if (autoscanController != null && !autoscanController.Disposed)
			{
				autoscanController.Cancel();
			}
		}
		
		private void Connect()
		{
			autoscanController =
				new AutoscanController(AutoscanCompleted, AutoscanStartFromType.DwfiOnly);
			screen.ShowConnectingView();
		}

		private void AutoscanCompleted()
		{
			AbstractDevice source = deviceSetManager.DeviceSet.GetSource(DeviceSourceType.DwfiDevice);
			if (source != null)
			{
				screen.ShowConnectedView(source.Name);
			}
			else
			{
				RemoveDevice();
				screen.ShowErrorView();
			}
		}

		private void RemoveDevice()
		{
			// Clearing the source and then releasing removed devices leaves no device of this type
			// in the set.
			deviceSetManager.SetSource(DeviceSourceType.DwfiDevice, null);
			deviceSetManager.ReleaseRemovedDevices();
		}
	}
}
