/*
 * Integer quality levels rising from VeryLow, 0, to VeryHigh, 4. Auto, 5, lies outside that scale.
 */
namespace Sydenor.Backend.Sys.GraphicQuality
{
	public static class GraphicsQuality
	{
		public const int VeryLow = 0;
		public const int Low = 1;
		public const int Normal = 2;
		public const int High = 3;
		public const int VeryHigh = 4;
		public const int Auto = 5;
	}
}
