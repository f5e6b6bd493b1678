// Stand-in for UnityEngine.UIElements.Painter2D (the engine's UI Toolkit): the vector painter of generateVisualContent; it keeps
// the current path's points and settings, and draws nothing.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public class Painter2D
    {
        private readonly List<Vector2> path = new List<Vector2>();

        public float lineWidth { get; set; } = 1f;

        public Color strokeColor { get; set; } = Color.black;

        public Color fillColor { get; set; } = Color.white;

        public LineJoin lineJoin { get; set; } = LineJoin.Miter;

        public LineCap lineCap { get; set; } = LineCap.Butt;

        public void BeginPath() => path.Clear();

        public void ClosePath()
        {
            if (path.Count > 0)
                path.Add(path[0]);
        }

        public void MoveTo(Vector2 pos) => path.Add(pos);

        public void LineTo(Vector2 pos) => path.Add(pos);

        /// <summary>
        /// Keeps only the arc's two end points and ignores direction, unlike Unity, which traces
        /// the arc itself.
        /// </summary>
        public void Arc(Vector2 center, float radius, Angle startAngle, Angle endAngle, ArcDirection direction = ArcDirection.Clockwise)
        {
            float a = startAngle.ToRadians();
            path.Add(new Vector2(center.x + radius * Mathf.Cos(a), center.y + radius * Mathf.Sin(a)));
            float b = endAngle.ToRadians();
            path.Add(new Vector2(center.x + radius * Mathf.Cos(b), center.y + radius * Mathf.Sin(b)));
        }

        /// <summary>
        /// Draws nothing, unlike Unity's stroke.
        /// </summary>
        public void Stroke() { }

        public void Fill(FillRule fillRule = FillRule.NonZero) { }
    }
}
