// Stand-in for UnityEngine.UI.HorizontalLayoutGroup (the engine's UI module): the settings of a row
// layout; the engine's automatic layout does not run here, so they are only kept.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : EventSystems.UIBehaviour
    {
        public bool childControlWidth { get; set; } = true;

        public bool childControlHeight { get; set; } = true;

        public bool childForceExpandWidth { get; set; } = true;

        public bool childForceExpandHeight { get; set; } = true;

        public float spacing { get; set; }

        public TextAnchor childAlignment { get; set; }
    }
}
