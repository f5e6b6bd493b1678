// Stand-in for UnityEngine.Canvas (the engine): the root of a UI hierarchy; nothing is drawn. A
// root canvas in screen space drives its RectTransform at the canvas update after it becomes
// active, as the engine does: the screen's size, centred on the screen.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        private RenderMode renderModeField = RenderMode.ScreenSpaceOverlay;

        private Canvas()
        {
        }

        public RenderMode renderMode
        {
            get => renderModeField;
            set
            {
                renderModeField = value;
                DriveRootRect();
            }
        }

        public int sortingOrder { get; set; }

        public Camera worldCamera { get; set; }

        private bool IsRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>(true) == null;

        // Driven at the next canvas update (the loop's next pump), if it is still a root then.
        internal override void OnGameObjectActivated() => EngineLoop.MainThreadContext.Post(_ => DriveRootRect(), null);

        private void DriveRootRect()
        {
            if (isDestroyed || gameObject == null || !gameObject.activeInHierarchy || !IsRootCanvas || renderModeField == RenderMode.WorldSpace)
                return;
            if (!(transform is RectTransform rt))
                rt = gameObject.AddComponent<RectTransform>();
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.localScale = Vector3.one;
            rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }
}
