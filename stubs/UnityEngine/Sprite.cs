// Stand-in for UnityEngine.Sprite (the engine): a region of a texture with a pivot, pixels per unit
// and a 9-slice border; nothing is drawn. Missing art loads as a blank sprite.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        // Blank placeholder that Resources.Load gives for missing art.
        private Sprite() : this(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 100f, Vector4.zero)
        {
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, Vector4 border)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            this.pixelsPerUnit = pixelsPerUnit;
            this.border = border;
        }

        public Texture2D texture { get; }

        public Rect rect { get; }

        public Rect textureRect => rect;

        // In pixels from the lower-left corner of the rect.
        public Vector2 pivot { get; }

        public float pixelsPerUnit { get; }

        // Left, bottom, right, top, in pixels.
        public Vector4 border { get; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null)
                return null;
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                Debug.LogError("Could not create sprite: the rect lies outside the texture.");
                return null;
            }
            return new Sprite(texture, rect, pivot, pixelsPerUnit, border);
        }
    }
}
