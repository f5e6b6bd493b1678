/*
 * Adds a sliced border image to a UIButton, created the first time it is needed. The border is
 * drawn as a sprite whose corner radii follow the button's own CornerRadius. Setting BorderSize
 * rebuilds that sprite, and LayoutChildren stretches an existing border over the whole button.
 */
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common
{
    public class UIButtonWithBorder : UIButton
    {
        private int borderWidth = 2;
        private UIImage border;

        /// <summary>
        /// Border image
        /// </summary>
        public UIImage Border
        {
            // Reading Border, or BorderColor through it, creates the border child on first access.
            // Code that only needs to test whether a border exists uses HasBorder instead.
            get
            {
                if (border != null)
                {
                    return border;
                }
                else
                {
                    border = Create<UIImage>(transform, "border");
                    border.ImageComponent.type = UnityEngine.UI.Image.Type.Sliced;
                    return border;
                }
            }
        }

        public int BorderSize
        {
            get => borderWidth;
            set
            {
                borderWidth = value;
                CreateBorder();
            }
        }

        public Color BorderColor
        {
            get => Border.Color;
            set => Border.Color = value;
        }

        protected bool HasBorder => border != null;

        private void CreateBorder()
        {
            Vector4 cornerRadiusSign = new Vector4(
                System.Math.Sign(CornerRadius.x), System.Math.Sign(CornerRadius.y),
                System.Math.Sign(CornerRadius.z), System.Math.Sign(CornerRadius.w));
            // Each nonzero corner radius grows by half the border width and keeps its sign, while
            // zero corners stay square. For example, radius (10, 10, 0, 0) with BorderSize 2
            // becomes (11, 11, 0, 0).
            var correctedCornerRadius = CornerRadius + (cornerRadiusSign * BorderSize / 2.0f);
            Border.Sprite = global::PeldaRia.Utils.UIUtils.CreateSprite(correctedCornerRadius, BorderSize);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (!HasBorder)
            {
                return;
            }

            Border.Size = Size;
            Border.Position = Vector2.zero;
        }
    }
}
