/*
 * Defines a tire size as a name plus a circumference in millimetres, a plain data twin for
 * serialization, and a fixed table of common sizes. The two From methods convert between the
 * immutable model and the writable data object in either direction, and each turns a null input
 * into a null result. The helper builds its list once, when the static class is first used, and
 * every caller then reads the same TireSize instances.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Device.Tire
{
	/// <summary>
	/// Represents the size (circumference) of a tire used on a wheel sensor.
	/// </summary>
	public class TireSize
	{
		/// <summary>
		/// Name of the size. E.g. "700 x 18C".
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Tire circumference in mm.
		/// </summary>
		public int Circumference { get; }

		/// <summary>
		/// Stores both values exactly as given; nothing checks that the name is non-empty or that
		/// the circumference is positive.
		/// </summary>
		public TireSize(string name, int circumference)
		{
			Name = name;
			Circumference = circumference;
		}

		#region From model

		public static TireSize From(TireSizeData data)
		{
			// A null data object gives null instead of throwing, so a caller that loads an absent
			// size gets null back and must handle it.
			return data == null ? null : new TireSize(data.Name, data.Circumference);
		}

		#endregion
	}

	/// <summary>
	/// Contains data for <see cref="TireSize"/> that are good for serialization.
	/// </summary>
	public class TireSizeData
	{
		/// <summary>
		/// Both fields are public and writable, so code can change them after conversion; TireSize
		/// itself has only getters, so such changes never reach an existing TireSize.
		/// </summary>
		public string Name;
		public int Circumference;

		#region To model

		/// <summary>
		/// Converts a tire size object to this data object.
		/// </summary>
		public static TireSizeData From(TireSize tireSize)
		{
			// Copies the name and circumference into a new data object; a null tire size gives
			// null, matching TireSize.From so a round trip keeps null as null.
			return tireSize == null
				? null
				: new TireSizeData {Name = tireSize.Name, Circumference = tireSize.Circumference};
		}

		#endregion
	}

	/// <summary>
	/// Holds the built-in catalogue of sizes; it has no lookup method, so callers search TireSizes
	/// themselves.
	/// </summary>
	public static class TireSizeHelper
	{
		/// <summary>
		/// Entries are grouped by rim size, not sorted by circumference, and circumferences repeat
		/// (2070 mm for both "700 x 18C" and the 26" x 2.125" entry, 1785 mm for two 22"/24"
		/// entries). A search by circumference alone can therefore match several entries, and the
		/// first one found depends on this order.
		/// </summary>
		private static readonly List<TireSize> tireSizes = new List<TireSize>
		{
			new TireSize(name: "700 x 18C", circumference: 2070),
			new TireSize(name: "700 x 19C", circumference: 2080),
			new TireSize(name: "700 x 20C", circumference: 2086),
			new TireSize(name: "700 x 23C", circumference: 2096),
			new TireSize(name: "700 x 25C", circumference: 2105),
			new TireSize(name: "700C Tubular", circumference: 2130),
			new TireSize(name: "700 x 28C", circumference: 2136),
			new TireSize(name: "700 x 30C", circumference: 2146),
			new TireSize(name: "700 x 32C", circumference: 2155),
			new TireSize(name: "700 x 35C", circumference: 2168),
			new TireSize(name: "700 x 38C", circumference: 2180),
			new TireSize(name: "700 x 40C", circumference: 2200),
			new TireSize(name: "700 x 44C", circumference: 2235),
			new TireSize(name: "700 x 45C", circumference: 2242),
			new TireSize(name: "700 x 47C", circumference: 2268),
			new TireSize(name: "650 x 20C", circumference: 1938),
			new TireSize(name: "650 x 23C", circumference: 1944),
			new TireSize(name: "650 x 35A", circumference: 2090),
			new TireSize(name: "650 x 38B", circumference: 2105),
			new TireSize(name: "650 x 38A", circumference: 2125),
			new TireSize(name: "12\" x 1.75\"", circumference: 935),
			new TireSize(name: "12\" x 1.95\"", circumference: 940),
			new TireSize(name: "14\" x 1.50\"", circumference: 1020),
			new TireSize(name: "14\" x 1.75\"", circumference: 1055),
			new TireSize(name: "16\" x 1.50\"", circumference: 1185),
			new TireSize(name: "16\" x 1.75\"", circumference: 1195),
			new TireSize(name: "16\" x 2.00\"", circumference: 1245),
			new TireSize(name: "16\" x 1-1/8\"", circumference: 1290),
			new TireSize(name: "16\" x 1-3/8\"", circumference: 1300),
			new TireSize(name: "18\" x 1.50\"", circumference: 1340),
			new TireSize(name: "18\" x 1.75\"", circumference: 1350),
			new TireSize(name: "20\" x 1.25\"", circumference: 1450),
			new TireSize(name: "20\" x 1.35\"", circumference: 1460),
			new TireSize(name: "20\" x 1.50\"", circumference: 1490),
			new TireSize(name: "20\" x 1.75\"", circumference: 1515),
			new TireSize(name: "20\" x 1.95\"", circumference: 1565),
			new TireSize(name: "20\" x 1-1/8\"", circumference: 1545),
			new TireSize(name: "20\" x 1-3/8\"", circumference: 1615),
			new TireSize(name: "22\" x 1-3/8\"", circumference: 1770),
			new TireSize(name: "22\" x 1-1/2\"", circumference: 1785),
			new TireSize(name: "24\" x 3/4\" Tubular", circumference: 1785),
			new TireSize(name: "24\" x 1\"", circumference: 1753),
			new TireSize(name: "24\" x 1-1/8\"", circumference: 1795),
			new TireSize(name: "24\" x 1-1/4\"", circumference: 1905),
			new TireSize(name: "24\" x 1.75\"", circumference: 1890),
			new TireSize(name: "24\" x 2.00\"", circumference: 1925),
			new TireSize(name: "24\" x 2.125\"", circumference: 1965),
			new TireSize(name: "26\" x 7/8\" Tubular", circumference: 1920),
			new TireSize(name: "26\" x 1.25\"", circumference: 1950),
			new TireSize(name: "26\" x 1.40\"", circumference: 2005),
			new TireSize(name: "26\" x 1.50\"", circumference: 2010),
			new TireSize(name: "26\" x 1.75\"", circumference: 2023),
			new TireSize(name: "26\" x 1.95\"", circumference: 2050),
			new TireSize(name: "26\" x 2.00\"", circumference: 2055),
			new TireSize(name: "26\" x 2.1\"", circumference: 2068),
			new TireSize(name: "26\" x 2.125\"", circumference: 2070),
			new TireSize(name: "26\" x 2.35\"", circumference: 2083),
			new TireSize(name: "26\" x 3.00\"", circumference: 2170),
			new TireSize(name: "26\" x 1-1.0\"", circumference: 1913),
			new TireSize(name: "26\" x 1\"", circumference: 1952),
			new TireSize(name: "26\" x 1-1/8\"", circumference: 1970),
			new TireSize(name: "26\" x 1-3/8\"", circumference: 2068),
			new TireSize(name: "26\" x 1-1/2\"", circumference: 2100),
			new TireSize(name: "27\" x 1\"", circumference: 2145),
			new TireSize(name: "27\" x 1-1/8\"", circumference: 2155),
			new TireSize(name: "27\" x 1-1/4\"", circumference: 2161),
			new TireSize(name: "27\" x 1-3/8\"", circumference: 2169),
			new TireSize(name: "27.5\" x 1.50\"", circumference: 2079),
			new TireSize(name: "27.5\" x 1.95\"", circumference: 2090),
			new TireSize(name: "27.5\" x 2.10\"", circumference: 2148),
			new TireSize(name: "27.5\" x 2.25\"", circumference: 2182),
			new TireSize(name: "29\" x 2.25\"", circumference: 2281),
			new TireSize(name: "29\" x 2.1\"", circumference: 2288),
			new TireSize(name: "29\" x 2.2\"", circumference: 2298),
			new TireSize(name: "29\" x 2.3\"", circumference: 2326)
		};

		/// <summary>
		/// The property is typed as read-only, so it offers no add or remove, and every call
		/// returns the same underlying list.
		/// </summary>
		public static IReadOnlyList<TireSize> TireSizes => tireSizes;
	}
}
