/*
 * Read-only description of a front-by-rear gear grid: its counts, default indices, default ratio
 * and ratio list. RatioAt gives the ratio for one front and rear index pair.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public interface IGearSet
    {
        int FrontCount { get; }
        int RearCount { get; }
        int TotalCount { get; }
        bool HasFrontShifting { get; }

        int DefaultFrontIndex { get; }
        int DefaultRearIndex { get; }

        double DefaultRatio { get; }
        IReadOnlyList<double> Ratios { get; }

        double RatioAt(int frontIndex, int rearIndex);
    }
}
