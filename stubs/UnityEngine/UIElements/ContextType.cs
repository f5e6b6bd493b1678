// Stand-in for UnityEngine.UIElements.ContextType (the engine's UI Toolkit): whether a panel is the player's or the editor's.
namespace UnityEngine.UIElements
{
    public enum ContextType
    {
        Player = 0,
        Editor = 1
    }
}
