// Stand-in for UnityEngine.UI.Image (the engine's UI module): a sprite shown in a RectTransform,
// with its draw type and fill settings kept; nothing is drawn. SetNativeSize sizes the rectangle
// to the sprite's pixels.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        // Where a radial 360 fill starts.
        public enum Origin360
        {
            Bottom,
            Right,
            Top,
            Left
        }

        private float fillAmountField = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public bool preserveAspect { get; set; }

        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;

        public float fillAmount
        {
            get => fillAmountField;
            set => fillAmountField = Mathf.Clamp01(value);
        }

        public bool fillClockwise { get; set; } = true;

        public int fillOrigin { get; set; }

        public override void SetNativeSize()
        {
            if (sprite == null || rectTransform == null)
                return;
            var r = rectTransform;
            r.anchorMax = r.anchorMin;
            r.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }

        public bool useSpriteMesh { get; set; }
    }
}
