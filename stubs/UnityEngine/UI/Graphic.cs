// Stand-in for UnityEngine.UI.Graphic (the engine's UI module): a drawable UI element's colour and
// raycast setting, on a RectTransform; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color colorField = Color.white;

        public virtual Color color
        {
            get => colorField;
            set => colorField = value;
        }

        public virtual bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform => transform as RectTransform;

        // Sizes the RectTransform to the graphic's own content.
        public virtual void SetNativeSize()
        {
        }

        // The material it would be drawn with; null is the default UI material.
        public virtual Material material { get; set; }

        // Builds the graphic's mesh again; the mesh is kept by no one, as nothing is drawn.
        protected virtual void UpdateGeometry()
        {
            OnPopulateMesh(new VertexHelper());
        }

        // Fills the helper with the graphic's vertices; the plain graphic has none.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
