// Stand-in for UnityEngine.Cursor (the engine): the mouse cursor's image; the last one set is kept,
// nothing is drawn.
namespace UnityEngine
{
    public static class Cursor
    {
        public static Texture2D texture { get; private set; }

        public static Vector2 hotspot { get; private set; }

        // A null texture means the system's default cursor.
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }
    }
}
