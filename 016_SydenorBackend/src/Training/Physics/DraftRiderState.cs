/*
 * Immutable per-rider snapshot used by the drafting maths. Speed and DeltaLane are multiplied by a
 * prediction horizon to extrapolate Distance and Lane.
 */
namespace Sydenor.Backend.Training.Physics
{
    public readonly struct DraftRiderState
    {
        public DraftRiderState(int id, float distance, float speed, float lane, float deltaLane)
        {
            Id = id;
            Distance = distance;
            Speed = speed;
            Lane = lane;
            DeltaLane = deltaLane;
        }

        public int Id { get; }
        public float Distance { get; }
        public float Speed { get; }
        public float Lane { get; }
        public float DeltaLane { get; }
    }
}
