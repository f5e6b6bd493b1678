/*
 * Runs a trainer calibration for one device and reports its progress as text on CalibrationScreen
 * every frame. SetDevice must be called once, before Start. It stores the device and sends a
 * command asking which calibration type the device uses. The reply callback creates a
 * KeepSpeedCalibrationController when the type is keep-speed. Start closes the screen when no
 * connected device is set, Update turns the calibration controller's status into a message, and
 * OnDestroy disposes that controller.
 */
using System;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Calibration;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Screens;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.Device
{
	public class CalibrationScreenController : AppScreenController
	{
		private CalibrationScreen screen;
		private BaseCalibrationController calibrationController;
		private BaseDevice device;

		protected override void Start()
		{
			base.Start();
			screen = GetComponent<CalibrationScreen>();

			// Because Start makes this check, SetDevice has to run before Start, or the screen
			// closes at once.
			if (device == null || !device.IsConnected)
			{
				log.Warn("Device not set or not connected, exiting Calibration screen");
				screen.Close();
			}
		}

		protected void Update()
		{
			// While the type reply has not arrived, or when no controller was created for the
			// reported type, calibrationController is null and the message shows an empty type
			// name.
			if (calibrationController is not KeepSpeedCalibrationController controller)
			{
				screen.SetStatus($"Calibration {calibrationController?.GetType()} not supported");
				return;
			}

			switch (controller.Status)
			{
				case RollDownCalibrationStatus.NotSupported:
					screen.SetStatus("Calibration not supported");
					break;

				case RollDownCalibrationStatus.NotCalibrated:
					screen.SetStatus("Not calibrated yet");
					break;

				case RollDownCalibrationStatus.WarmUp:
					// Both bounds are inclusive. With a minimum of 20 and a maximum of 30, a speed
					// of 25 or 30 shows the countdown line, while 31 leaves that line blank.
					var inRange = controller.Parameters.RequiredSpeedMin <= controller.CalibrationSpeed && controller.CalibrationSpeed <= controller.Parameters.RequiredSpeedMax;

					screen.SetStatus("Calibration warm up\n" +
									 $"Current speed: {controller.CalibrationSpeed.FormatSpeed(UnitSystem.Metric)}\n" +
									 $"Keep speed in range {controller.Parameters.RequiredSpeedMin.FormatSpeedParts(UnitSystem.Metric).Item1} - {controller.Parameters.RequiredSpeedMax.FormatSpeed(UnitSystem.Metric)}\n" +
									 $"{(inRange ? "Continue next " + global::PeldaRia.Utils.Formatters.TimeFormatter.Format(controller.TimeToFinishKeepSpeed.TotalSeconds) + " seconds" : "")}");
					break;

				case RollDownCalibrationStatus.Initializing:
					screen.SetStatus("Initializing calibration\n" +
									 $"Current speed: {controller.CalibrationSpeed.FormatSpeed(UnitSystem.Metric)}\n" +
									 $"Keep speed in range {controller.Parameters.RequiredSpeedMin.FormatSpeedParts(UnitSystem.Metric).Item1} - {controller.Parameters.RequiredSpeedMax.FormatSpeed(UnitSystem.Metric)}\n");
					break;

				case RollDownCalibrationStatus.InProgress:
					screen.SetStatus(
						"Stop pedalling, calibration in progress\n" +
						$"Current speed: {controller.CalibrationSpeed.FormatSpeed(UnitSystem.Metric)}\n");
					break;

				case RollDownCalibrationStatus.Success:
					screen.SetStatus("Calibration succeeded, exit the screen");
					break;

				case RollDownCalibrationStatus.Failed:
					screen.SetStatus("Calibration failed, exit the screen and retry please");
					break;

				default:
					screen.SetStatus($"Unknown calibration controller status: {calibrationController.Status}");
					break;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			calibrationController?.Dispose();
		}

		public void SetDevice(BaseDevice baseDevice)
		{
			if (device != null)
			{
				// A second call throws, so the calibration type command is sent at most once per
				// controller.
				throw new InvalidOperationException("Device can be set just once");
			}

			// A null device throws before any command is sent.
			device = baseDevice ?? throw new ArgumentException("Device cannot be null");

			device.SendCommand(CommandFactory.GetCalibrationType((status, type) =>
			{
				// A failed reply or a missing type only logs, which leaves calibrationController
				// null, so Update keeps showing the unsupported message.
				if (!status.IsSuccess || type == null)
				{
					log.Error("Unable to get calibration type from device {Device}", device.Name);

					return;
				}

				switch (type.Value)
				{
					case RollDownCalibrationType.HitSpeed:
						// Hit speed only logs a warning and creates no controller.
						log.Warn("Hit speed calibration not implemented yet");
						break;

					case RollDownCalibrationType.KeepSpeed:
						calibrationController = new KeepSpeedCalibrationController(device);
						break;

					default:
						// Any other type value throws inside the reply callback.
						throw new ArgumentOutOfRangeException();
				}
			}));
		}
	}
}
