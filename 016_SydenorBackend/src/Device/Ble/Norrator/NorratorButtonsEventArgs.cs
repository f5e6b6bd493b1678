/*
 * Two immutable event payloads that only store their constructor arguments: button states for each
 * side, and brake percentages held as bytes for each side.
 */
namespace Sydenor.Backend.Device.Ble.Norrator
{
  public class NorratorButtonsEventArgs
  {
    public NorratorButtonStatus LeftButtons { get; }

    public NorratorButtonStatus RightButtons { get; }

    public NorratorButtonsEventArgs(NorratorButtonStatus leftButtons, NorratorButtonStatus rightButtons)
    {
      LeftButtons = leftButtons;
      RightButtons = rightButtons;
    }
  }

  public class NorratorBrakeEventArgs
  {
    /// <summary>
    /// A byte holds 0 to 255, and nothing here limits the value to 100.
    /// </summary>
    public byte LeftPercent { get; }

    public byte RightPercent { get; }

    public NorratorBrakeEventArgs(byte leftPercent, byte rightPercent)
    {
      LeftPercent = leftPercent;
      RightPercent = rightPercent;
    }
  }
}
