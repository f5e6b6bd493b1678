// Stand-in for UnityEngine.UIElements.StyleSheet (the engine's UI Toolkit): a USS asset (kept on the elements it is added to;
// no rule is read).
namespace UnityEngine.UIElements
{
    public class StyleSheet : ScriptableObject
    {
    }
}
