/*
 * Maps each gear-range preset to a GearSet built from fixed chainring and cassette tooth arrays
 * plus two further numbers handed to the GearSet constructor. Build creates a set the first time a
 * preset is requested, and the concurrent cache returns that same instance afterwards; the static
 * Default instance lets callers share one cache.
 */
using System.Collections.Concurrent;
using JetBrains.Annotations;

namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    [UsedImplicitly]
    public sealed class DefaultGearSetProvider : IGearSetProvider
    {
        public static IGearSetProvider Default { get; } = new DefaultGearSetProvider();

        private readonly ConcurrentDictionary<GearRangePreset, GearSet> cache = new ConcurrentDictionary<GearRangePreset, GearSet>();

        public GearSet Get(GearRangePreset preset)
        {
            // When threads race on a new preset, GetOrAdd may run Build more than once, but only
            // one result is stored and returned; Build has no side effects, so an extra call only
            // creates a discarded object.
            return cache.GetOrAdd(preset, Build);
        }

        private static GearSet Build(GearRangePreset preset)
        {
            switch (preset)
            {
                case GearRangePreset.Flat:
                    return new GearSet(flatChainrings, flatCassette, 39, 18);

                case GearRangePreset.AllArounder:
                    return new GearSet(allRounderChainrings, allRounderCassette, 35, 19);

                case GearRangePreset.Climbing:
                    return new GearSet(climbingChainrings, climbingCassette, 30, 21);

                // Preset values not listed above, including undefined enum values, fall through to
                // the mixed-terrain set and are cached under their own key.
                default:
                case GearRangePreset.MixedTerrain:
                    return new GearSet(mixedTerrainFront, mixedTerrainCassette, 55, 33);
            }
        }

        /// <summary>
        /// Mixed terrain uses one 55-tooth ring and a 24-cog cassette listed largest to smallest,
        /// whereas the other cassettes run smallest to largest.
        /// </summary>
        private static readonly int[] mixedTerrainFront = { 55 };
        private static readonly int[] mixedTerrainCassette = { 73, 63, 56, 50, 46, 42, 39, 36, 33, 30, 27, 25, 23, 21, 20, 18, 17, 16, 15, 14, 13, 12, 11, 10 };

        // Flat: 2x12, wide middle range for strong riders
        private static readonly int[] flatChainrings = { 39, 53 };
        private static readonly int[] flatCassette = { 10, 11, 12, 13, 14, 15, 16, 18, 20, 24, 26, 28 };

        // All-rounder: 2x12, adds the high gear for flats/descents
        private static readonly int[] allRounderChainrings = { 35, 48 };
        private static readonly int[] allRounderCassette = { 10, 11, 12, 13, 14, 15, 17, 19, 21, 24, 28, 33 };

        // Climbing: 2x12, small ching ring
        private static readonly int[] climbingChainrings = { 30, 43 };
        private static readonly int[] climbingCassette = { 10, 11, 12, 13, 15, 17, 19, 21, 24, 28, 32, 36 };
    }
}
