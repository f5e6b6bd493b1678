// Stand-in for UnityEngine.Cursor (the engine): the mouse cursor's visibility; no cursor is drawn.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        // The last cursor image set; a null texture means the system's default cursor.
        public static Texture2D texture { get; private set; }

        public static Vector2 hotspot { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }
    }
}
