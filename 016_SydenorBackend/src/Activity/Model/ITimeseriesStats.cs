/*
 * Declares min, max and average statistics for one SydenorAttribute, with total, valid and invalid
 * counts. RecalculateStats recomputes them from a buffer of doubles, with a NaN-replacement switch
 * and optional zero exclusion.
 */
using Sydenor.Backend.Utils;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity.Model
{
    public interface ITimeseriesStats
    {
        SydenorAttribute Attribute { get; }
        double Min { get; }
        double Max { get; }
        double Avg { get; }
        int Count { get; }
        int InvalidCount { get; }
        int ValidCount { get; }
        bool ReplaceNaNInStats { get; }

        public void RecalculateStats(IReadOnlyList<double> buffer, bool replaceNaNInStats, bool excludeZeros = false);
    }
}
