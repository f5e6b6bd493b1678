/*
 * Picks the ANT+ channel configuration for a device from its device type. Each supported type
 * passes the user channel, the channel id and a type-specific value to
 * ChannelConfiguration.AntPlusChannelConfiguration. Other types get no configuration.
 */
using System;
using Sydenor.Backend.Device.Ant.HwInterface;

namespace Sydenor.Backend.Device.Ant {

  // Factory class for creating ANT+ channel configurations
  public static class AntChannelFactory {

    // Method to create device configuration based on the channel ID and user channel
    public static ChannelConfiguration CreateConnectDeviceConfig(byte userChannel, AntChannelId channelId) {
      // The switch looks only at the device type in channelId. Hub, RemoteControl, PowerBeam and
      // any unlisted type fall through to null, so callers must handle a null configuration.
      switch (channelId.DeviceTypeId) {
      case AntDeviceType.HeartRate:
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8070);
      case AntDeviceType.FitnessEquipment:
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8192);
      case AntDeviceType.SpeedAndCadence:
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8086);
      case AntDeviceType.CadenceOnly:
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8102);
      case AntDeviceType.BikePower:
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8182);
      case AntDeviceType.SpeedOnly:
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8118);
      case AntDeviceType.StrideSpeedAndDistance:
        return ChannelConfiguration.AntPlusChannelConfiguration(userChannel, channelId, 8134);
      case AntDeviceType.Hub:
      case AntDeviceType.RemoteControl:
      case AntDeviceType.PowerBeam:
      default:
        return null;
      }
    }

  }

}
