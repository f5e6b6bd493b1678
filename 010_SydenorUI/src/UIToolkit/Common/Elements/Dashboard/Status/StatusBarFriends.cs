/*
 * Shows the number of online friends and toggles the friends overview screen when clicked. Set
 * restyles the label, animation and indicator from the online count. Focus or pointer entry plays
 * the Lottie animation.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.Friend.Content;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status {
    /// <summary>
    ///     Represents the number of online friends in the RideStatusBar.
    /// </summary>
    public class StatusBarFriends : UitkTemplateScript, IStatusBarItem {
        private readonly Label label;
        private readonly VisualElement indicator;
        private readonly LottieImage animation;

        /// <summary>
        ///     Gets the visual element that can be navigated by the user.
        /// </summary>
        public VisualElement NavigableElement { get; }

        public StatusBarFriends(VisualElement root) : base(root) {
            label = root.AssertQ<Label>("Label");
            // Shows zero until the first Set call supplies a real count.
            label.text = "0";

            animation = root.AssertQ<LottieImage>("Animation");
            indicator = root.AssertQ<VisualElement>("Indicator");

            NavigableElement = root.AssertQ<VisualElement>("FriendsBackground");
            // Registered in the trickle-down phase, so the animation also plays when the event
            // targets a child of the background.
            NavigableElement.RegisterCallback<FocusEvent>(_ => Animate(), TrickleDown.TrickleDown);
            NavigableElement.RegisterCallback<PointerEnterEvent>(_ => Animate(), TrickleDown.TrickleDown);
            NavigableElement.Clicked(ToggleFriends, "statusbar/friends");
        }

        public void Set(StatusBarContext dataContext) {
            // With 0 online, the label gets "subtle", the animation is faded and the indicator is
            // hidden. With 3 online, the label gets "default" and the indicator is shown.
            label.text = dataContext.FriendCount.Online.ToString();
            label.EnableInClassList("default", dataContext.FriendCount.Online > 0);
            label.EnableInClassList("subtle", dataContext.FriendCount.Online == 0);
            animation.EnableInClassList("faded", dataContext.FriendCount.Online == 0);
            indicator.SetDisplay(dataContext.FriendCount.Online > 0);
        }

        private void ToggleFriends() {
            // If the friends overview is already the current screen, the click closes it by
            // popping the top screen. A null current address counts as not open.
            if (Screens.CurrentAddress?.IsOfScreen(new FriendsOverviewScreenAddress()) ?? false) {
                Screens.Pop(Screens.TopScreen);
                return;
            }
            Screens.NavigateTo(new FriendsOverviewScreenAddress());
        }

        private void Animate() {
            animation.Play();
        }
    }
}
