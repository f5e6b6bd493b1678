/*
 * Wraps a calibration status message. Component and status are passed straight through. The
 * remaining properties read the progress branch of the message that is set. Tilt, steer and brake
 * report a progress percentage. Only steer reports left and right cycle counts. Steer and brake
 * report a required cycle total. Any other branch, or a missing sub-message, yields null.
 */
using System;

namespace Sydenor.Backend.Device.Ble.Norrator
{
  public sealed class NorratorCalibrationStatus
  {
    private readonly CalibrationStatusMessage msg;
    public NorratorCalibrationStatus(CalibrationStatusMessage msg)
    {
      this.msg = msg ?? throw new ArgumentNullException(nameof(msg));
    }

    public CalibrationDevice Component => msg.Component;

    public CalibrationStatus Status => msg.Status;

    public uint? ProgressPercent
    {
      get
      {
        switch (msg.ProgressCase)
        {
          case CalibrationStatusMessage.ProgressOneofCase.Tilt:
            // Even when the case matches, the null-conditional returns null if the sub-message
            // itself is absent.
            return msg.Tilt?.Progress;
          case CalibrationStatusMessage.ProgressOneofCase.Steer:
            return msg.Steer?.Progress;
          case CalibrationStatusMessage.ProgressOneofCase.Brake:
            return msg.Brake?.Progress;
          default:
            return null;
        }
      }
    }

    public uint? LeftCycles => msg.ProgressCase == CalibrationStatusMessage.ProgressOneofCase.Steer ? msg.Steer?.LeftCycles : null;

    public uint? RightCycles => msg.ProgressCase == CalibrationStatusMessage.ProgressOneofCase.Steer ? msg.Steer?.RightCycles : null;

    /// <summary>
    /// Tilt has no cycle total, so for tilt this returns null even though ProgressPercent has a
    /// value.
    /// </summary>
    public uint? TotalRequiredCycles
    {
      get
      {
        switch (msg.ProgressCase)
        {
          case CalibrationStatusMessage.ProgressOneofCase.Steer:
            return msg.Steer?.TotalRequiredCycles;
          case CalibrationStatusMessage.ProgressOneofCase.Brake:
            return msg.Brake?.TotalRequiredCycles;
          default:
            return null;
        }
      }
    }
  }
}
