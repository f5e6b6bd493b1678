// Stand-in for UnityEngine.Cursor (the engine): the mouse cursor's visibility; no cursor is drawn.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
