/*
 * Holds a shared cap on how many snapshots may be selected; it is a mutable static field, not a
 * constant.
 */
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Activity
{
    public static class ActivityConstants
    {
        public static int MaxSnapshotsSelectionCount = 10;
    }
}
