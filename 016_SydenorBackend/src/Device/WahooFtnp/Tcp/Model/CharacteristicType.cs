/*
 * Byte flags for characteristic properties. A characteristic that is both readable and notifiable
 * is 0x01 | 0x04 = 0x05.
 */
using System;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
    [Flags]
    public enum CharacteristicType : byte
    {
        None = 0,
        Read = 1 << 0,  // 0x01
        Write = 1 << 1,  // 0x02
        Notify = 1 << 2,  // 0x04
    }
}
