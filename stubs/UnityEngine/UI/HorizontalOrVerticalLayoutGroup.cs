// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup (the engine's UI module): the settings
// shared by the row and column layout groups.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        public bool childForceExpandWidth { get; set; } = true;

        public bool childForceExpandHeight { get; set; } = true;

        public bool childControlWidth { get; set; } = true;

        public bool childControlHeight { get; set; } = true;
    }
}
