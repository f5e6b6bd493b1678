/*
 * Adds a background band and a same-sized fill area to the base slider, and passes the fill view
 * to the slider component as its fill rect; setting BackgroundThickness flags a relayout of both.
 */
using UnityEngine;

namespace PeldaRia.UI
{
    public class UISlider : UIBaseSlider
    {
        public UIView Background { get; private set; }
        public UIRect FillArea { get; private set; }
        public UIView Fill { get; private set; }

        private float backgroundThickness = 8;
        public float BackgroundThickness
        {
            get => backgroundThickness;
            set
            {
                backgroundThickness = value;
                NeedsLayoutChildren = true;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            Background = Create<UIView>(transform, "Background");
            Background.BackgroundColor = Color.white;

            FillArea = Create<UIRect>(transform, "Fill Area");
            FillArea.SetAsFirstSibling();

            // Background is moved to the front after FillArea, leaving Background first and Fill
            // Area second, so the fill draws over the band.
            Background.SetAsFirstSibling();

            Fill = Create<UIView>(FillArea.transform, null);
            Fill.name = "Fill";
            Fill.BackgroundColor = new Color(0.7f, 0.7f, 0.7f);
            SliderComponent.fillRect = Fill.RectTransform;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The band runs along the slider and is backgroundThickness across it, so a horizontal
            // 200x40 slider gets a 200x8 background by default.
            Background.Size = Horizontal
                ? new Vector2(Width, backgroundThickness)
                : new Vector2(backgroundThickness, Height);
            Background.Layout(0.5f, 0.5f, 0.5f, 0.5f, 0, 0, 0, 0);

            FillArea.Size = Background.Size;
            FillArea.Layout(0.5f, 0.5f, 0.5f, 0.5f, 0, 0, 0, 0);
        }
    }
}
