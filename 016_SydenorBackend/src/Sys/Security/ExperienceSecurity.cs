/*
 * Builds a checksum from a start timestamp, experience and distance: it divides, truncates to
 * uint, inverts all bits and swaps the two 16-bit halves.
 */
namespace Sydenor.Backend.Sys.Security
{
    public static class ExperienceSecurity
    {
        public static uint CalculateChecksum(long startTimestamp, int experience, double distanceMeters)
        {
            var csCode = ~(uint)(startTimestamp / (experience + distanceMeters + 1.0));
            // Example: 1000 / (9 + 0 + 1) = 100 = 0x64, inverted gives 0xFFFFFF9B, and swapping
            // the halves gives 0xFF9BFFFF.
            var left = (csCode & 0x0000FFFF) << 16;
            var right = (csCode & 0xFFFF0000) >> 16;

            return left | right;
        }
    }
}
