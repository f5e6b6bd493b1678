/*
 * Defines battery life statuses, numbered implicitly from 0 through Invalid at 7.
 */
namespace Sydenor.Backend.Device.Ant.Common
{
    public enum BatteryLifeStatus : byte
    {
        Reserved0X00 = 0x00,
        New,
        Good,
        Ok,
        Low,
        Critical,
        Reserved0X06,
        Invalid
    }
}
