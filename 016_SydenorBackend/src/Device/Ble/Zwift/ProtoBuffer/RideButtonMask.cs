/*
 * Button bit mask with one bit per member, so buttons pressed together combine by OR; for example,
 * LeftBtn with ABtn gives 1 + 16 = 17.
 */
using Google.Protobuf.Reflection;

namespace Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer
{
    public enum RideButtonMask
    {
        [OriginalName("LEFT_BTN")] LeftBtn = 1,
        [OriginalName("UP_BTN")] UpBtn = 2,
        [OriginalName("RIGHT_BTN")] RightBtn = 4,
        [OriginalName("DOWN_BTN")] DownBtn = 8,
        [OriginalName("A_BTN")] ABtn = 16,
        [OriginalName("B_BTN")] BBtn = 32,
        [OriginalName("Y_BTN")] YBtn = 64,
        [OriginalName("Z_BTN")] ZBtn = 128,
        [OriginalName("SHFT_UP_L_BTN")] ShftUpLBtn = 256,
        [OriginalName("SHFT_DN_L_BTN")] ShftDnLBtn = 512,
        [OriginalName("POWERUP_L_BTN")] PowerupLBtn = 1024,
        [OriginalName("ONOFF_L_BTN")] OnoffLBtn = 2048,
        [OriginalName("SHFT_UP_R_BTN")] ShftUpRBtn = 4096,
        [OriginalName("SHFT_DN_R_BTN")] ShftDnRBtn = 8192,
        /// <summary>
        /// The values jump from 8192 to 65536, so the bits for 16384 and 32768 belong to no member.
        /// </summary>
        [OriginalName("POWERUP_R_BTN")] PowerupRBtn = 65536,
        [OriginalName("ONOFF_R_BTN")] OnoffRBtn = 131072
    }
}
