// Stand-in for UnityEngine.Vector2Int (the engine): a 2D integer vector.
namespace UnityEngine
{
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector2Int v) => new Vector2(v.x, v.y);

        public override string ToString() => $"({x}, {y})";

        public int sqrMagnitude => x * x + y * y;
        public static bool operator ==(Vector2Int lhs, Vector2Int rhs) => lhs.x == rhs.x && lhs.y == rhs.y;

        public static bool operator !=(Vector2Int lhs, Vector2Int rhs) => !(lhs == rhs);

        public override bool Equals(object other) => other is Vector2Int v && this == v;

        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
    }
}
