namespace PeldaRia.UI
{
    /// <summary>
    /// Distances from the four edges of a rect, in the order left, top, right, bottom.
    /// </summary>
    public struct Insets
    {
        public float left;
        public float top;
        public float right;
        public float bottom;

        public Insets(float all) : this(all, all, all, all)
        {
        }

        public Insets(float left, float top, float right, float bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public static Insets zero => new Insets(0f);

        public float leftRight => left + right;

        public float topBottom => top + bottom;
    }
}
