using System;
using Sydenor.Backend.User;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.RideChat
{
    /// <summary>
    /// Button that opens and closes the ride chat, with the count of messages not read yet. It is
    /// soft-disabled when the chat is switched off in the settings, in tutorials, or by force.
    /// </summary>
    public class RideChatButtonWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        private readonly Button chatButton;
        private readonly Label unreadCountLabel;

        public event Action OnChatButtonClicked;

        public RideChatButtonWidget(VisualElement root) : base(root)
        {
            chatButton = root.AssertQ<Button>();
            unreadCountLabel = root.AssertQ<Label>("UnreadCount");
            chatButton.Clicked(() => OnChatButtonClicked?.Invoke());
            UpdateUnreadCount(0);
        }

        public void InitForRoute(IUserSettingsManager userSettingsManager, bool tutorialMode)
        {
            chatButton.SetSoftEnabled(userSettingsManager.GetRemoteSettings().RideChatEnabled && !tutorialMode);
        }

        public void InitForWorkout(IUserSettingsManager userSettingsManager, bool tutorialMode = false)
        {
            chatButton.SetSoftEnabled(userSettingsManager.GetRemoteSettings().WorkoutChatEnabled && !tutorialMode);
        }

        /// <summary>
        /// Marks the button while the chat panel is shown.
        /// </summary>
        public void ChangeButtonState(bool chatVisible)
        {
            chatButton.EnableInClassList("open", chatVisible);
        }

        public void UpdateUnreadCount(int count)
        {
            unreadCountLabel.text = count.ToString();
            unreadCountLabel.SetDisplay(count > 0);
        }

        public void ForceDisableChat()
        {
            chatButton.SetSoftEnabled(false);
            UpdateUnreadCount(0);
        }
    }
}
