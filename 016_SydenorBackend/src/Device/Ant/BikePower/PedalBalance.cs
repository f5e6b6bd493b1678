/*
 * Immutable pedal power share in percent, together with its source. It rejects contributions
 * outside 0–100 and maps any undefined source value to Unknown.
 */
using System;
using Sydenor.Backend.Device.Ant.BikePower;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower
{
public readonly struct PedalBalance
{
    public int PowerContribution { get; }
    public PedalBalanceSource Source { get; }

    public PedalBalance(int contribution, PedalBalanceSource source)
    {
        if (contribution < 0 || contribution > 100)
            throw new ArgumentOutOfRangeException(nameof(contribution), "parameter contribution  must be in range <0,100>");

        PowerContribution = contribution;
        // Covers enum values cast from raw bytes that have no named member.
        Source = EnumUtils<PedalBalanceSource>.IsDefined(source)
            ? source
            : PedalBalanceSource.Unknown;
    }
}
}
