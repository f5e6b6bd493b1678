/*
 * JSON data telling whether a route supports multiple laps and panorama.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Route.Detail
{
	public class RouteSupportedOptionsData
	{
		[JsonPropertyName("multiLap")]
		public bool MultiLap { get; set; }
		[JsonPropertyName("panorama")]
		public bool Panorama { get; set; }
	}
}
