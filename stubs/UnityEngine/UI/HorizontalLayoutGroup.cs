// Stand-in for UnityEngine.UI.HorizontalLayoutGroup (the engine's UI module): lays children out in a
// row; settings kept, nothing is moved.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
