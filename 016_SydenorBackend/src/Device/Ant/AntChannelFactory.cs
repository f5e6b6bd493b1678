using System; // New: Import the System namespace for basic system functionality
using Sydenor.Backend.Device.Ant.HwInterface; // New: Import the Sydenor.Backend.Device.Ant.HwInterface namespace

namespace Sydenor.Backend.Device.Ant { // New: Define the Sydenor.Backend.Device.Ant namespace

  // Factory class for creating ANT+ channel configurations
  public static class AntChannelFactory {

    // Method to create device configuration based on the channel ID and user channel
    public static ChannelConfiguration CreateConnectDeviceConfig(byte userChannel, AntChannelId channelId) { // New: Define method to create channel configuration
      // The switch keys only on the device type from the channel id, so device number and
      // transmission type never change the period chosen here.
      switch (channelId.DeviceTypeId) { // New: Switch statement to determine configuration based on device type
      case AntDeviceType.HeartRate: // New: Case for heart rate monitor
        // Each period is passed as a raw number; changing one alters how often this channel
        // expects a message from that device type.
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8070); // New: Return configuration for heart rate monitor with channel period 8070
      case AntDeviceType.FitnessEquipment: // New: Case for fitness equipment
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8192); // New: Return configuration for fitness equipment with channel period 8192
      case AntDeviceType.SpeedAndCadence: // New: Case for speed and cadence sensor
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8086); // New: Return configuration for speed and cadence sensor with channel period 8086
      case AntDeviceType.CadenceOnly: // New: Case for cadence only sensor
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8102); // New: Return configuration for cadence only sensor with channel period 8102
      case AntDeviceType.BikePower: // New: Case for bike power sensor
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8182); // New: Return configuration for bike power sensor with channel period 8182
      case AntDeviceType.SpeedOnly: // New: Case for speed only sensor
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8118); // New: Return configuration for speed only sensor with channel period 8118
      case AntDeviceType.StrideSpeedAndDistance: // New: Case for stride speed and distance sensor
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8134); // New: Return configuration for stride speed and distance sensor with channel period 8134
      // Hub, remote control and power beam share the null path with any unknown type, so callers
      // must handle a null configuration.
      case AntDeviceType.Hub:
      case AntDeviceType.RemoteControl:
      case AntDeviceType.PowerBeam:
      default:
        return null; // New: Return null for unsupported device types
      }
    }

  }

}
