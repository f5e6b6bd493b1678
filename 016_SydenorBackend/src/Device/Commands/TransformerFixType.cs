/*
 * Flags enum of command fixes. Fixes combine bitwise, so both together equal 1 | 2 = 3.
 */
using System;

namespace Sydenor.Backend.Device.Commands
{
    [Flags]
    public enum TransformerFixType
    {
        None = 0,
        ZycleSlopeFix = 1,
        BhSlopeFix = 2,
    }
}
