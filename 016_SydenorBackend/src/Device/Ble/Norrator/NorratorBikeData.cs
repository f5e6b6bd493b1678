/*
 * Wraps a decoded bike-data message and exposes each field as a nullable value in physical units.
 * A property returns null when the message's matching Has flag is false. Raw integers are scaled
 * here: tilt, steering and speed are divided by 100, and cadence by 10. Button states fall back to
 * None instead of null.
 */
using System;

namespace Sydenor.Backend.Device.Ble.Norrator
{
  public sealed class NorratorBikeData
  {
    private readonly BikeDataMessage msg;
    public NorratorBikeData(BikeDataMessage msg)
    {
      this.msg = msg ?? throw new ArgumentNullException(nameof(msg));
    }

    public BikeStatus? Status => msg.HasStatus ? (BikeStatus?)msg.Status : null;

    /// <summary>
    /// Worked example: a raw tilt of -1250 gives -12.5 degrees.
    /// </summary>
    public double? TiltAngleDegrees => msg.HasTiltAngle ? (double?)(msg.TiltAngle / 100.0) : null;

    public double? SteeringAngleDegrees => msg.HasSteerAngle ? (double?)(msg.SteerAngle / 100.0) : null;

    public int? LeftBrakePercent => msg.HasLeftBrake ? (int?)msg.LeftBrake : null;

    public int? RightBrakePercent => msg.HasRightBrake ? (int?)msg.RightBrake : null;

    public int? Power => msg.HasPower ? (int?)msg.Power : null;

    public double? SpeedKmh => msg.HasSpeed ? (double?)(msg.Speed / 100.0) : null;

    /// <summary>
    /// Null from SpeedKmh carries through the lifted division. Worked example: a raw speed of 2520
    /// gives 25.2 km/h, which gives 7.0 m/s.
    /// </summary>
    public double? SpeedMs => SpeedKmh / 3.6;

    public double? CadenceRpm => msg.HasCadence ? (double?)(msg.Cadence / 10.0) : null;

    public int? FrontCranksetGearIndex => msg.HasFrontCrancksetGearIndex ? (int?)msg.FrontCrancksetGearIndex : null;

    public int? RearCranksetGearIndex => msg.HasRearCrancksetGearIndex ? (int?)msg.RearCrancksetGearIndex : null;

    /// <summary>
    /// The raw value is converted to a byte before it becomes a NorratorButtonStatus.
    /// </summary>
    public NorratorButtonStatus LeftButtonStatus => msg.HasLeftButtonStatus ? (NorratorButtonStatus)(byte)msg.LeftButtonStatus : NorratorButtonStatus.None;

    public NorratorButtonStatus RightButtonStatus => msg.HasRightButtonStatus ? (NorratorButtonStatus)(byte)msg.RightButtonStatus : NorratorButtonStatus.None;
  }
}
