/*
 * Flag filters that combine bitwise; All is zero, so it sets no bits.
 */
using System;

namespace Sydenor.UI.UIToolkit.Training.DetailedRiders
{
    [Flags]
    public enum DetailedRidersWidgetFilter
    {
        All = 0,
        Friends = 1 << 0,
        Men = 1 << 1,
        Women = 1 << 2
    }
}
