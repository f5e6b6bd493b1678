/*
 * Obsolete bit flags; Cycling and Running OR together to 3.
 */
using System;

namespace Sydenor.Backend.User.Settings
{
    [Obsolete]
    [Flags]
    public enum SportFlags
    {
        None = 0,
        Cycling = 1 << 0, // 1
        Running = 1 << 1 // 2
    }
}
