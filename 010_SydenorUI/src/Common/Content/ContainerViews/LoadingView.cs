/*
 * Shows a 56 by 56 spinner icon centred in the view and turns it half a rotation per second in
 * Update.
 */
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews
{
    public class LoadingView : UIView
    {
        private const float RotationsPerSecond = 0.5f;

        private UIImage icon;

        #region Properties

        public Sprite Sprite { get => icon.Sprite; set => icon.Sprite = value; }

        #endregion

        protected override void Initialize()
        {
            base.Initialize();

            icon = Create<UIImage>(transform);
            icon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-spinner");
            icon.Size = new Vector2(56, 56);
            // A centre pivot lets Position = Size / 2 centre the icon and keeps the rotation in
            // place.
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
            // The angle per frame scales with frame time: 0.5 * 360 = 180 degrees per second,
            // negative on z, so it turns clockwise.
            icon.transform.Rotate(new Vector3(0, 0, Time.deltaTime * RotationsPerSecond * -360), Space.Self);
        }
    }
}
