using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Ble.Zwift;

namespace Sydenor.Backend.Device.Ble.Cycplus
{
	public static class CycplusUtils
	{
		private const string Bc2NameMarker = "BC2";

		// Detects Cycplus BC2:
		// 1) Allow when Zwift is NOT detected (avoid conflicts)
		// 2) Name must contain "BC2"
		// 3) Service list must include BleApi.Services.CycplusBc2 (advertised)
		// 4) Manufacturer data does not indicate Zwift
		public static bool IsCycplusBc2(string name,
										 IEnumerable<Guid> services,
										 byte[] manufacturerData)
		{
			// All three must hold: the name contains BC2 (ignoring case), the BC2 service is
			// advertised, and the device is not recognised as Zwift. A null name or null service
			// list gives false.
			return (name?.Contains(Bc2NameMarker, StringComparison.OrdinalIgnoreCase) == true)
				 && services != null && services.Contains(BleApi.Services.CycplusBc2)
				 && !ZwiftUtils.IsZwiftDevice(manufacturerData, services);
		}
	}
}
