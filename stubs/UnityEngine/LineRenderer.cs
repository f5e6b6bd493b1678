// Stand-in for UnityEngine.LineRenderer (the engine): a renderer of a line through points; it keeps
// the points and settings, and draws nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public float widthMultiplier { get; set; } = 1f;

        public LineTextureMode textureMode { get; set; }

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        // Setting the count keeps the first points and fills new ones with zero.
        public int positionCount
        {
            get => positions.Length;
            set
            {
                var resized = new Vector3[System.Math.Max(0, value)];
                System.Array.Copy(positions, resized, System.Math.Min(positions.Length, resized.Length));
                positions = resized;
            }
        }

        // Copies as many points as positionCount holds.
        public void SetPositions(Vector3[] points)
        {
            System.Array.Copy(points, positions, System.Math.Min(points.Length, positions.Length));
        }

        public Vector3 GetPosition(int index) => positions[index];
    }
}
