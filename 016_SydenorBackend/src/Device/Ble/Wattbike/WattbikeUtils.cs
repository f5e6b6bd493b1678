/*
 * Maps the three supported Wattbike BLE service GUIDs to the Atom, AtomX and Proton models,
 * recognises those GUIDs and gives each model's device-info byte. Unknown models or GUIDs throw
 * ArgumentOutOfRangeException rather than falling back to a default.
 */
using System;
using Sydenor.Backend.Device.Ble.HwInterface;

namespace Sydenor.Backend.Device.Ble.Wattbike;

public static class WattbikeUtils {
    
    public static byte GetDeviceInfoByteForModel(
        WattbikeModel model
    ) {
        // Atom and Proton share 3 and AtomX uses 6; any other value throws.
        return model switch {
            WattbikeModel.Atom => 3,
            WattbikeModel.Proton => 3,
            WattbikeModel.AtomX => 6,
            _ => throw new ArgumentOutOfRangeException(nameof(model), $"Unsupported wattbike model {model}")
        };
    }

    public static WattbikeModel GetModelForService(Guid serviceGuid) {
        if (serviceGuid == BleApi.Services.WattbikeAtom) {
            return WattbikeModel.Atom;
        }

        if (serviceGuid == BleApi.Services.WattbikeAtomX) {
            return WattbikeModel.AtomX;
        }

        if (serviceGuid == BleApi.Services.WattbikeProton) {
            return WattbikeModel.Proton;
        }
        
        throw new ArgumentOutOfRangeException(
            nameof(serviceGuid),
            $"Unsupported service guid [{serviceGuid}] - can not be mapped to any of supported Wattbike models."
        );
    }

    /// <summary>
    /// Non-throwing check over the same three GUIDs that GetModelForService accepts.
    /// </summary>
    public static bool IsWattbikeService(Guid serviceGuid) {
        return serviceGuid == BleApi.Services.WattbikeAtom 
               || serviceGuid == BleApi.Services.WattbikeAtomX 
               || serviceGuid == BleApi.Services.WattbikeProton;
    }

    /// <summary>
    /// Extension form, in which a null info is checked as Guid.Empty instead of being dereferenced.
    /// </summary>
    public static bool IsWattbikeService(this BleServiceInfo thiz) {
		return IsWattbikeService(thiz?.Id ?? Guid.Empty);
    }
}
