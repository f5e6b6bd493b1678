namespace PeldaRia.Maths
{
    /// <summary>
    /// Double-precision 2D vector, the double counterpart of Unity's Vector2.
    /// </summary>
    public struct Vector2d
    {
        public double x;
        public double y;

        public Vector2d(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
