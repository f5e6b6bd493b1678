// Stand-in for UnityEngine.UI.RawImage (the engine's UI module): a texture shown in a
// RectTransform with its UV rectangle kept; nothing is drawn. SetNativeSize sizes the rectangle
// to the shown part of the texture.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public override void SetNativeSize()
        {
            if (texture == null || rectTransform == null)
                return;
            var r = rectTransform;
            r.anchorMax = r.anchorMin;
            r.sizeDelta = new Vector2(Mathf.Round(texture.width * uvRect.width), Mathf.Round(texture.height * uvRect.height));
        }
    }
}
