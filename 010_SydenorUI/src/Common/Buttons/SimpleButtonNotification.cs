/*
 * Adds a notification badge to a button and places it just right of the button's label. Awake
 * creates the badge view as a child, SetNotificationCount passes a count to it and requests its
 * layout, and LayoutChildren narrows the label by the badge width before positioning the badge.
 * When the label ends up with no width, the badge sits by the button's centre instead.
 */
using PeldaRia.Logging;
using PeldaRia.UI;

using UnityEngine;
using Sydenor.UI.Common.Views;

namespace Sydenor.UI.Common.Buttons
{
    [RequireComponent(typeof(SimpleButton))]
    public class SimpleButtonNotification : SimpleButtonExtension
    {
        protected ButtonNotificationView notificationView;

        public Vector2 Size
        {
            get => notificationView.Size;
            set => notificationView.Size = value;
        }

        protected override void Awake()
        {
            base.Awake();

            notificationView = UIRect.Create<ButtonNotificationView>(transform);
            notificationView.name = "notificationView";
        }

        public void SetNotificationCount(int notificationCount = 0)
        {
            notificationView.SetNotificationCount(notificationCount);
            // The badge's size can depend on the count, so it is marked for a new layout.
            notificationView.NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // Trims the label by the badge width so the two together fit where the label was.
            float maxLabelWidth = SimpleButton.Label.Width - notificationView.Width;
            SimpleButton.Label.TrimSize(maxLabelWidth);
            if (SimpleButton.Label.Width > 0)
            {
                notificationView.CenterY = SimpleButton.Label.CenterY;
                notificationView.Left = SimpleButton.Label.Right;
            }
            else
            {
                // With no visible label, the badge's bottom-left corner is placed at the button's
                // centre.
                notificationView.Bottom = SimpleButton.Height * 0.5f;
                notificationView.Left = SimpleButton.Width * 0.5f;
            }
        }
    }
}
