/*
 * Front and rear teeth counts with their ratio. Ordering cross-multiplies instead of dividing, so
 * 50/25 and 34/17 compare equal (850 = 850).
 */
using System;

namespace Sydenor.Backend.DeviceSet {
  public class GearData : IComparable<GearData> {
    public const int MinFrontTeethCount = 1;
    public const int MinRearTeethCount = 1;

    public int Front;
    public int Rear;
    public double Ratio => (double) Front / Rear;

    public int CompareTo(GearData other) {
      return (Front * other.Rear)
        .CompareTo(other.Front * Rear);
    }

  }
}
