// Stand-in for UnityEngine.UIElements.ThemeStyleSheet (the engine's UI Toolkit): a panel's theme style sheet.
namespace UnityEngine.UIElements
{
    public class ThemeStyleSheet : StyleSheet
    {
    }
}
