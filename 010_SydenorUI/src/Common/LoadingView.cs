/*
 * Shows a spinner icon loaded from Resources, kept centred in the view and turned clockwise every
 * frame at half a turn per second. Resizing the view or the icon sets NeedsLayoutChildren, so
 * LayoutChildren re-centres the icon.
 */
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common
{
    public class LoadingView : UIView
    {
        private const float RotationsPerSecond = 0.5f;

        private global::PeldaRia.UI.UIImage icon;

        public Sprite Sprite
        {
            get => icon.Sprite;
            set => icon.Sprite = value;
        }

        protected override void Initialize()
        {
            base.Initialize();

            icon = Create<global::PeldaRia.UI.UIImage>(transform);
            icon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-spinner");
            icon.Size = new Vector2(56, 56);
            // A centred pivot makes the icon spin about its middle and lets LayoutChildren place
            // it by its centre.
            icon.RectTransform.pivot = new Vector2(0.5f, 0.5f);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            icon.Position = Size / 2;
        }

        public void SetPreferredSize()
        {
            Size = new Vector2(56, 56);
            NeedsLayoutChildren = true;
        }

        public void SetIconSize(float size)
        {
            icon.Size = new Vector2(size, size);
            NeedsLayoutChildren = true;
        }

        protected override void Update()
        {
            base.Update();

            // A negative z angle turns clockwise; at 60 fps each frame adds 1/60 × 0.5 × 360 = 3
            // degrees.
            icon.transform.Rotate(new Vector3(0, 0, Time.deltaTime * RotationsPerSecond * -360), Space.Self);
        }
    }
}
