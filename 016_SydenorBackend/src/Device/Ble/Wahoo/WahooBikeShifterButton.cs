/*
 * Parses a Wahoo shifter button notification. The first two bytes form a flags word, and only when
 * some flag is set are the bytes after them handed to ButtonsInfo, so Buttons stays null when the
 * flags value is None.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;

namespace Sydenor.Backend.Device.Ble.Wahoo;

public class WahooBikeShifterButton : SuccessOnlyCharacteristicValue
{
    public bool HasButtonsInfo() {
        return Flags != WahooBikeShifterButtonFlags.None && Buttons != null;
    }

    public WahooBikeShifterButtonFlags Flags { get; }

    public ButtonsInfo Buttons { get; }

    public WahooBikeShifterButton(byte[] data) : base(BleApi.Characteristics.WahooBikeShifterButtonCharacteristic, data) {
        if (data is not { Length: >= 2 }) {
            throw new ArgumentOutOfRangeException(nameof(data), "Data length must be greater than or equal to 2");
        }

        Flags = (WahooBikeShifterButtonFlags)BitConverter.ToUInt16(data, 0);

        Buttons = null;
        if (Flags == WahooBikeShifterButtonFlags.None) {
            return;
        }

        // With exactly two bytes and some flag set, ButtonsInfo receives an empty slice.
        Buttons = new ButtonsInfo(Flags, data[2..]);
    }
}
