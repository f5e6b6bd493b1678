// Stand-in for UnityEngine.CanvasGroup (the engine): alpha and input settings shared by a UI
// subtree; kept, nothing is drawn.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private CanvasGroup()
        {
        }

        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;
    }
}
