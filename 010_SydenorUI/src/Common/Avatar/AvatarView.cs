/*
 * Renders a circular avatar image inside a coloured ring and can highlight that ring while the
 * pointer is over it. Initialize sizes the view, sets the ring width and colour, and creates a
 * child image view that masks its children. The ring is this view's own background: LayoutChildren
 * insets the child image by the border width on every side and rounds both views fully. Pointer
 * enter and exit swap the background colour and restore it, but only when AllowsMouseOver is set.
 */
using PeldaRia.UI;

using UnityEngine;
using UnityEngine.EventSystems;

namespace Sydenor.UI.Common.Avatar
{
    using Consts;

    public class AvatarView
        : UIView
        , IPointerEnterHandler
        , IPointerExitHandler
    {
        static readonly Color MouseOverBorderColor = Colors.Yellow;
        /// <summary>
        /// Grey ring colour applied in Initialize, public so other code can reuse it.
        /// </summary>
        public static readonly Color PlaceholderBorderColor = new Color(0.329f, 0.353f, 0.396f);

        const float DefaultAvatarSize = 92f;
        const float DefaultBorderWidth = 4f;

        UICachedRawImageView avatarImageView;
        float borderWidth;

        protected override void Initialize()
        {
            base.Initialize();

            Size = new Vector2(DefaultAvatarSize, DefaultAvatarSize);

            BorderWidth = DefaultBorderWidth;
            BorderColor = PlaceholderBorderColor;

            avatarImageView = UIRect.Create<UICachedRawImageView>(transform, "avatarImageView");
            avatarImageView.MaskChildren = true;
        }

        /// <summary>
        /// Holds the colour in place before a hover began, so exit can restore it; null when no
        /// hover is pending.
        /// </summary>
        Color? lastBackgroundColor;

        public string Url
        {
            get => avatarImageView.Url;
            set
            {
                avatarImageView.Url = value;
                // A null URL, or one whose image has not finished loading, shows the bundled
                // placeholder texture instead.
                if (value == null || !avatarImageView.IsLoaded)
                {
                    avatarImageView.Texture = Resources.Load<Texture>("Images/avatar-placeholder");
                }
            }
        }

        public float BorderWidth
        {
            get => borderWidth;
            set
            {
                borderWidth = value;
                // Ring width only affects layout, so changing it just flags the children for a new
                // layout pass.
                NeedsLayoutChildren = true;
            }
        }

        public Color BorderColor
        {
            // The ring colour and the background colour are the same property.
            get => BackgroundColor;
            set => BackgroundColor = value;
        }

        public bool AllowsMouseOver { get; set; }

        #region Overrides

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // With the default 92 size and 4 border, the image is 92 − 8 = 84 across, centred,
            // leaving a 4-wide ring.
            avatarImageView.Width = Width - 2 * BorderWidth;
            avatarImageView.Height = Height - 2 * BorderWidth;
            avatarImageView.Center = Size / 2;
            // float.MaxValue as the radius gives a full circle whatever the size.
            avatarImageView.SetCornerRadius(float.MaxValue);

            SetCornerRadius(float.MaxValue);
        }

        #endregion

        #region IPointer implementation

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (AllowsMouseOver)
            {
                lastBackgroundColor = BackgroundColor;
                BackgroundColor = MouseOverBorderColor;
            }
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData) 
        {
            if (AllowsMouseOver)
            {
                // Restores only if enter saved a colour, so an exit without a matching enter
                // leaves the colour alone.
                if (lastBackgroundColor != null)
                {
                    BackgroundColor = (Color)lastBackgroundColor;
                }

                lastBackgroundColor = null;
            }
        }

        #endregion
    }
}
