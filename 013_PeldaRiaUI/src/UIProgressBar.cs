using UnityEngine;

namespace PeldaRia.UI
{
    /// <summary>
    /// A bar whose FillView covers the fraction Value (0 to 1) of its width from the left; the
    /// bar's own background shows the rest.
    /// </summary>
    public class UIProgressBar : UIView
    {
        private float value;

        public UIView FillView { get; private set; }

        public float Value
        {
            get => value;
            set
            {
                this.value = Mathf.Clamp01(value);
                NeedsLayoutChildren = true;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            FillView = Create<UIView>(transform, "FillView");
            FillView.BackgroundColor = Color.white;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            FillView.Position = Vector2.zero;
            FillView.Size = new Vector2(Width * value, Height);
        }
    }
}
