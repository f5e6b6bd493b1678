/*
 * Maps each SnapshotImageType to the camel-case label used for snapshots. Any value outside the
 * five listed cases, such as a cast integer, yields an empty string.
 */
namespace Sydenor.Backend.Snapshots.Model
{
    public static class SnapshotImageTypeExtension
    {
        public static string ToSnapshotString(this SnapshotImageType me)
        {
            return me switch
            {
                SnapshotImageType.Snapshot => "snapshot",
                SnapshotImageType.AutoSnapshot => "autoSnapshot",
                SnapshotImageType.LevelUp => "levelUp",
                SnapshotImageType.PersonalRecord => "personalRecord",
                SnapshotImageType.RouteSegmentAccomplishment => "routeSegmentAccomplishment",
                _ => string.Empty
            };
        }
    }
}
