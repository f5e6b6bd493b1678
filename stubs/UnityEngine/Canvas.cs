// Stand-in for UnityEngine.Canvas (the engine): the root of a UI hierarchy; nothing is drawn. A
// root canvas in screen space drives its RectTransform as the engine does: the screen's size
// divided by the scale factor, centred on the screen and scaled by the scale factor.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        private float scaleFactorField = 1f;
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

        public float scaleFactor
        {
            get => scaleFactorField;
            set
            {
                scaleFactorField = value > 0f ? value : 1f;
                DriveRootRect();
            }
        }

        public bool overrideSorting { get; set; }

        public int sortingOrder { get; set; }

        public Camera worldCamera { get; set; }

        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>(true) == null;

        public Canvas rootCanvas
        {
            get
            {
                var canvases = GetComponentsInParent<Canvas>(true);
                return canvases.Length == 0 ? this : canvases[canvases.Length - 1];
            }
        }

        internal override void OnGameObjectActivated() => DriveRootRect();

        // Follows a change of screen size.
        internal void DriveRootRect()
        {
            if (gameObject == null || !isRootCanvas || renderModeField == RenderMode.WorldSpace)
                return;
            if (!(transform is RectTransform rt))
                rt = gameObject.AddComponent<RectTransform>();
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / scaleFactorField, Screen.height / scaleFactorField);
            rt.localScale = new Vector3(scaleFactorField, scaleFactorField, scaleFactorField);
            rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }
}
