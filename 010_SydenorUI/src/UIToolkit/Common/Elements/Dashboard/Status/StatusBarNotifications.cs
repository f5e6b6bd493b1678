using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Dashboard;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status {
    /// <summary>
    ///     Represents the notification status in the RideStatusBar.
    /// </summary>
    public class StatusBarNotifications : UitkTemplateScript, IStatusBarItem {
        private readonly Label label;
        private readonly LottieImage bellAnimation;

        /// <summary>
        ///     Gets the visual element that can be navigated by the user.
        /// </summary>
        public VisualElement NavigableElement { get; }

        /// <summary>
        ///     Class representing the number of unread notifications in the RideStatusBar.
        /// </summary>
        public StatusBarNotifications(VisualElement root) : base(root) {
            label = root.AssertQ<Label>("Label");
            // With no name given, this takes the first LottieImage under the root.
            bellAnimation = root.AssertQ<LottieImage>();

            NavigableElement = root.AssertQ<VisualElement>("NotificationsBackground");
            NavigableElement.Clicked(() => {
                    Screens.NavigateTo(new NotificationOverlayScreenAddress());
                },
                "statusbar/notifications");

            // Focus and pointer hover both replay the bell, so keyboard or controller navigation
            // gets the same feedback as the mouse.
            NavigableElement.RegisterCallback<FocusEvent>(_ => bellAnimation.Play(), TrickleDown.TrickleDown);
            NavigableElement.RegisterCallback<PointerEnterEvent>(_ => bellAnimation.Play(), TrickleDown.TrickleDown);
        }

        public void Set(StatusBarContext dataContext) {
            label.text = dataContext.UnseenNotificationCount.ToString();
            // The count is hidden at zero. A negative count would also be hidden.
            label.SetDisplay(dataContext.UnseenNotificationCount > 0);
        }
    }
}
