// Stand-in for UnityEngine.EventSystems.MoveDirection (the engine's UI module): the direction of a
// move event.
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }
}
