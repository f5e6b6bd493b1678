// Stand-in for UnityEngine.CursorMode (the engine): how a cursor texture is shown.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }
}
