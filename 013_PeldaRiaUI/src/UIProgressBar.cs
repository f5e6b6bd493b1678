using UnityEngine;

namespace PeldaRia.UI
{
    /// <summary>
    /// A bar whose fill view covers the given fraction of its width from the left; Value is
    /// clamped to 0..1.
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
                var clamped = Mathf.Clamp01(value);
                if (Mathf.Approximately(this.value, clamped))
                {
                    return;
                }

                this.value = clamped;
                NeedsLayoutChildren = true;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            FillView = Create<UIView>(transform, "Fill");
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            FillView.Left = 0f;
            FillView.Top = 0f;
            FillView.Height = Height;
            FillView.Width = Width * value;
        }
    }
}
