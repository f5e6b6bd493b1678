using System;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Training.Sample;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Training.Riders.Checkers
{
  /// <summary>
  /// Keeps the rider active for a short time after a high power burst even when speed has dropped,
  /// otherwise falls back to a speed check.
  /// </summary>
  public class MovingChecker : PedalingChecker
  {
    /// <summary>
    /// Speed in metres per second: 3 km/h divided by 3.6 is about 0.83 m/s.
    /// </summary>
    private const double StopSpeedThreshold = 3 / 3.6;   // 3kph
    private readonly TimeSpan inertiaGraceDuration = TimeSpan.FromSeconds(5);

    private TimeSpan? lastHighPowerTimeSpan;

    private readonly double highPowerThreshold;
    private readonly RealRider mainRider;

    public MovingChecker(RealRider realRider, DeviceSetManager deviceSetManager, TimeSpan changeInterval)
      : base(deviceSetManager, changeInterval)
    {
        this.mainRider = realRider ?? throw new ArgumentNullException(nameof(realRider));
        var ftp = this.mainRider.Ftp;
        // High power is 130% of ftp, for example 200 W ftp gives 260 W. Without a positive ftp,
        // 250 W is used.
        this.highPowerThreshold = ftp > 0 ? (ftp * 1.3) : 250;
    }

        protected override bool IsStillActive()
    {
        if (!this.lastHighPowerTimeSpan.HasValue)
        {
            // default behavior from base class - it looks at the speed
            return this.mainRider.GetCurrentValue(SydenorAttribute.Speed) > StopSpeedThreshold;
        }

        // the current power does not matter here, only that it exceeded the high-power threshold recently
        if ((Clock.Now - this.lastHighPowerTimeSpan.Value) < this.inertiaGraceDuration)
        {
            // Within 5 seconds of the last high power sample the rider still counts as active.
            return true;
        }
        else
        {
            // power not relevant anymore, reset to null and delegate it back to the base class
            this.lastHighPowerTimeSpan = null;
            return this.mainRider.GetCurrentValue(SydenorAttribute.Speed) > StopSpeedThreshold;
        }
    }

    /// <summary>
    /// Records when a valid sample above the high power threshold is seen, then passes the sample
    /// on unchanged.
    /// </summary>
    protected override TrainingSample GetCheckedSampleValue()
    {
        var sample = base.GetCheckedSampleValue();
        if (sample != null && TrainingSampleValidator.IsValid(sample) && sample.Value > this.highPowerThreshold)
        {
            this.lastHighPowerTimeSpan = Clock.Now;
        }
        return sample;
    }
  }
}
