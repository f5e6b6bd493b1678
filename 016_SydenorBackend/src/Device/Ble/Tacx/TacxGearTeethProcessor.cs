/*
 * Translates Tacx gear messages into virtual gear indexes. Configuration messages fill per-axis
 * lists of tooth counts, and status messages give the current tooth count for one or both axes,
 * which is looked up in those lists to find the index. A status that updates only one axis needs
 * the previous gear to supply the other, and lookups fail until the matching configuration is
 * loaded.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.Settings;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ble.Tacx
{
  public class TacxGearTeethProcessor
  {
    private List<byte> frontGearTeeth;
    private List<byte> rearGearTeeth;
    private static readonly ILogger Log = SydenorLogger.GetLogger();
    private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleTacx;

    public TacxGearTeethProcessor(List<byte> frontGearTeeth, List<byte> rearGearTeeth)
    {
      this.frontGearTeeth = frontGearTeeth;
      this.rearGearTeeth = rearGearTeeth;
    }

    public TacxGearTeethProcessor() : this(new List<byte>(), new List<byte>())
    {
    }

    public void ProcessFrontGearConf(byte[] valueParameters)
    {
      frontGearTeeth = ProcessTeethConfiguration(valueParameters);

      if (Debug) { Log.Debug("Front gear configuration loaded [{@FrontGearConf}]", frontGearTeeth); }
    }

    public void ProcessRearGearConf(byte[] valueParameters)
    {
      rearGearTeeth = ProcessTeethConfiguration(valueParameters);

      if (Debug) { Log.Debug("Rear gear configuration loaded [{@RearGearConf}]", rearGearTeeth); }
    }

    private static List<byte> ProcessTeethConfiguration(byte[] valueParameters)
    {
      // Fewer than two bytes give an empty list, so later lookups on that axis fail; for example
      // [x, 34, 50] yields teeth [34, 50].
      if (valueParameters == null || valueParameters.Length < 2) return new List<byte>();

      return valueParameters.Skip(1).ToList();
    }

    public VirtualGear ProcessCurrentStatus(byte[] valueParameters, VirtualGear prevState)
    {
      if (valueParameters == null || valueParameters.Length < 1)
      {
        Log.Warn("Tacx gear status read failed, invalid data length");
        return null;
      }

      byte value = valueParameters[0];
      // Bit 0 flags a front value and bit 1 a rear value; the following bytes hold tooth counts,
      // front before rear.
      bool updateFront =  (value & 0b00000001) != 0;
      bool updateRear = (value & 0b00000010) != 0;

      if (!updateFront && !updateRear) return null;

      // Example: flags 0b11 need three bytes, and flags 0b10 need two.
      int neededLength = 1 + (updateFront ? 1 : 0) + (updateRear ? 1 : 0);
      if (valueParameters.Length < neededLength)
      {
        Log.Warn("Tacx gear status read failed, invalid data length");
        return null;
      }

      
      if (updateFront && updateRear)
      {
        byte frontValue = valueParameters[1];
        byte rearValue = valueParameters[2];
        // IndexOf turns a tooth count into its position, and duplicate counts resolve to the first
        // occurrence.
        int frontGear = frontGearTeeth.IndexOf(frontValue);
        int rearGear = rearGearTeeth.IndexOf(rearValue);
        if (frontGear == -1 || rearGear == -1)
        {
          Log.Warn("Tacx gear status read failed, invalid gear configuration [FrontValue: {FrontValue}, RearValue: {RearValue}]", frontValue, rearValue);
          return null;
        }

        // Arguments go rear index first, then front index.
        return VirtualGear.WithIndexes(rearGear, frontGear, 0);
      }

      // A single-axis update cannot build a gear without the previous state for the other axis.
      if (prevState == null) return null;

      var updatedAxis = updateFront ? frontGearTeeth : rearGearTeeth;
      int axisGear = updatedAxis.IndexOf(valueParameters[1]);
      if (axisGear == -1)
      {
        Log.Warn("Tacx gear status read failed, invalid {Axis} gear configuration [Value: {Value}]", updateFront?"front":"rear", valueParameters[1]);
        return null;
      }

      // Example: flags 0b10 with byte 15 and rear teeth [11, 13, 15] give rear index 2 and keep
      // the previous front index.
      if(!updateFront) return VirtualGear.WithIndexes(axisGear, prevState.FrontIndex, 0);
      return VirtualGear.WithIndexes(prevState.RearIndex, axisGear, 0);
    }

  }
}
