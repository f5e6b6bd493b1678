// Stand-in for UnityEngine.UIElements.NavigationMoveEvent (the engine's UI Toolkit): a navigation move in a direction.
namespace UnityEngine.UIElements
{
    public class NavigationMoveEvent : NavigationEventBase<NavigationMoveEvent>
    {
        public enum Direction
        {
            None = 0,
            Left = 1,
            Up = 2,
            Right = 3,
            Down = 4,
            Next = 5,
            Previous = 6
        }

        public Direction direction { get; private set; }

        public Vector2 move { get; private set; }

        // Picks the direction of the larger axis of the move; nothing under half a unit.
        public static Direction DetermineMoveDirection(float x, float y, float deadZone = 0.5f)
        {
            if (x * x + y * y < deadZone * deadZone)
                return Direction.None;
            if (Mathf.Abs(x) > Mathf.Abs(y))
                return x > 0 ? Direction.Right : Direction.Left;
            return y > 0 ? Direction.Up : Direction.Down;
        }

        public static NavigationMoveEvent GetPooled(Vector2 moveVector)
        {
            var e = GetPooled();
            e.move = moveVector;
            e.direction = DetermineMoveDirection(moveVector.x, moveVector.y);
            return e;
        }

        public static NavigationMoveEvent GetPooled(Direction direction)
        {
            var e = GetPooled();
            e.direction = direction;
            e.move = direction switch
            {
                Direction.Left => new Vector2(-1f, 0f),
                Direction.Up => new Vector2(0f, 1f),
                Direction.Right => new Vector2(1f, 0f),
                Direction.Down => new Vector2(0f, -1f),
                _ => Vector2.zero
            };
            return e;
        }

        protected override void Init()
        {
            base.Init();
            direction = Direction.None;
            move = Vector2.zero;
        }
    }
}
