/*
 * Lists the kinds of snapshot image that can be taken or generated.
 */
namespace Sydenor.Backend.Snapshots.Model
{
    public enum SnapshotImageType
    {
        Snapshot,
        AutoSnapshot,
        LevelUp,
        PersonalRecord,
        RouteSegmentAccomplishment
    }
}
