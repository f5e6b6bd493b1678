/*
 * Simple button with an extra new-window icon pinned to its right side.
 */
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.ContentMenu.Buttons
{
    public class RedirectMenuButton : SimpleButton
    {
        private UIImage redirectIcon;

        protected override void Initialize()
        {
            base.Initialize();

            redirectIcon = UIImage.Create<UIImage>(transform, "redirectIcon");

            redirectIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-new-window");
            redirectIcon.Color = Colors.Design3.Icon.Inactive;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The icon is resized and placed on every layout: 48 pixels square, vertically
            // centred, with its right edge 40 pixels inside the button's right edge.
            redirectIcon.Size = new Vector2(48f, 48f);
            redirectIcon.CenterY = Height / 2;
            redirectIcon.Right = Width - 40f;
        }
    }
}
