/*
 * Requests Bluetooth permission when this component starts, but only where PlatformMethods reports
 * that the location permission check applies. Awake resolves PlatformMethods from IoC before Start
 * uses it. If permission is already granted, it only logs. Otherwise it requests permission, and
 * any exception is logged as a warning instead of escaping Start.
 */
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.PlatformSpecific;
using PeldaRia.Logging;

namespace Sydenor.UI.Device
{
	public class BlePermissionController : UnityEngine.MonoBehaviour
	{
		private static readonly ILogger Log = SydenorLogger.GetLogger();

		private PlatformMethods platformMethods;

		private void Awake()
		{
			platformMethods = IoC.Get<PlatformMethods>();
		}

		// Start is called before the first frame update
		private void Start()
		{
			if (platformMethods.ShouldCheckLocationPermission())
			{
				CheckBluetoothPermission();
			}
		}

		private void CheckBluetoothPermission()
		{
			Log.Debug("Try to check Bluetooth permissions...");
			if (platformMethods.CheckBluetoothPermission())
			{
				Log.Info("App has all Bluetooth permissions");
				return;
			}

			Log.Info("App has not any Bluetooth permissions, try to ask.");
			AskForBlePermission();
		}

		private void AskForBlePermission()
		{
			Log.Info("App ask for Bluetooth permissions...");
			try
			{
				platformMethods.AskBluetoothPermission();
			}
			catch (System.Exception e)
			{
				Log.Warn(e, "Failed to obtain authorization for Bluetooth: {Cause}", e.Message);
			}
		}
	}
}
