/*
 * Shows a subscription button that dispatches ShowSubscriptionCommand when clicked. The button
 * stays hidden until Set finds an expired, paused or unavailable subscription.
 */
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.UI.Subscription.Command;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status {
    /// <summary>
    ///     Represents the subscription button in the RideStatusBar.
    /// </summary>
    public class StatusBarSubscription : UitkTemplateScript, IStatusBarItem {
        private readonly Button button;

        /// <summary>
        ///     Gets the navigable visual element.
        /// </summary>
        public VisualElement NavigableElement => button;

        /// <summary>
        ///     Class representing the subscription button in the RideStatusBar.
        /// </summary>
        public StatusBarSubscription(VisualElement root) : base(root) {
            button = root.AssertQ<Button>();

            button.Clicked(() => {
                    UIController.Instance.AppCommandDispatcher.Dispatch(new ShowSubscriptionCommand());
                },
                "statusbar/subscription"
            );

            // Starts hidden, so nothing shows before subscription data arrives.
            SetDisplay(false);
        }

        public void Set(StatusBarContext dataContext) {
            // Without subscription data, the visibility from the previous call is kept.
            if (dataContext.Subscription == null) {
                return;
            }

            // Any one of the three conditions is enough to show the button.
            var show = dataContext.Subscription.IsExpired || dataContext.Subscription.IsPaused || !dataContext.Subscription.HasAvailableSubscription;

            SetDisplay(show);
            if (show) {
                // When paused, the resume text takes priority over the upgrade text. Either is
                // upper-cased and set only while the button is visible.
                button.text = (dataContext.Subscription.IsPaused
                        ? I18n.Get("ResumeSubscriptionButton")
                        : I18n.Dashboard.Get("subscriptionButtonUpgradeText"))
                    .ToUpper();
            }
        }
    }
}
