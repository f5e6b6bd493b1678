/*
 * Exposes the current time as a TimeSpan, so time sources can be swapped.
 */
using System;

namespace PeldaRia.Utils.Clocks
{
    public interface IClock
    {
        TimeSpan Now { get; }
    }
}
