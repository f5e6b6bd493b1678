/*
 * Builds one row of the ride chat list from a UI template. The constructor fills the timestamp
 * label as HH:mm and picks a name color and icon from the sender's type flags. It then writes one
 * rich-text line: icon, bold colored name, white message. SetUserType must run before
 * ComposeNameAndMessageText, which reads the color and icon fields it sets. With a click callback,
 * the row becomes focusable and a click hands the sender's name to that callback.
 */
using System;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.RideChat
{
    public class RideChatListItem : UitkTemplateScript
    {
        private readonly Label nameAndMessage;
        private readonly string userName;
        private readonly RideChatUserType userType;
        private readonly Action<string> onClick;
        /// <summary>
        /// Keeps the full time, while the label shows only hours and minutes.
        /// </summary>
        public DateTimeOffset MessageTimestamp { get; private set; }

        private const string DefaultColor = "#FFFFFF";
        private const string GRLeaderOrFriendColor = "#FCCD00";
        private const string UserInWorkoutColor = "#4FAAFF";
        private const string UserInRideColor = "#34D49C";
        /// <summary>
        /// The eight-digit form carries an alpha byte, so spectators' names are drawn partly
        /// transparent.
        /// </summary>
        private const string WatchModeUserColor = "#FFFFFFA3";

        private const string GRLeaderIcon = "<sprite=\"ChatIcons\" name=\"icon-leader-overlay\"><space=5>";
        private const string WatchModeIcon = "<sprite=\"ChatIcons\" name=\"icon-watch-overlay\"><space=5>";
        private const string WatchModeFriendIcon = "<sprite=\"ChatIcons\" name=\"icon-watch-overlay\" color=#FCCD00><space=5>";

        private string userNameIcon = "";
        private string userNameColor;

        public RideChatListItem(VisualElement root, DateTimeOffset timeStampOffset, string userName, string message, RideChatUserType userType, Action<string> onClick) : base(root)
        {
            this.onClick = onClick;
            this.userName = userName;
            this.userType = userType;
            var timeStamp =  root.AssertQ<Label>("Timestamp");
            nameAndMessage = root.AssertQ<Label>("NameAndMessage");
            // Uses the 24-hour format, so a message at 2:05 pm reads 14:05.
            timeStamp.text = timeStampOffset.ToString("HH:mm");
            MessageTimestamp = timeStampOffset;

            SetUserType(userType);
            ComposeNameAndMessageText(message);

            if (onClick != null)
            {
                root.focusable = true;
                root.Clicked(OnClick);
            }
            root.DeactivateChildrenPicking();
        }

        private void SetUserType(RideChatUserType userType)
        {
            // Checks run in priority order: Me beats everything, and a Friend who is also a
            // Spectator gets the yellow friend color, not the spectator one.
            if (userType.HasFlag(RideChatUserType.Me))
            {
                userNameColor = DefaultColor;
            }
            else if (userType.HasFlag(RideChatUserType.GroupRideLeader) || userType.HasFlag(RideChatUserType.Friend))
            {
                userNameColor = GRLeaderOrFriendColor;
            }
            else if (userType.HasFlag(RideChatUserType.WorkoutRider))
            {
                userNameColor = UserInWorkoutColor;
            }
            else if (userType.HasFlag(RideChatUserType.RouteRider))
            {
                userNameColor = UserInRideColor;
            }
            else if (userType.HasFlag(RideChatUserType.Spectator))
            {
                userNameColor = WatchModeUserColor;
            }
            else
            {
                userNameColor = DefaultColor;
            }

            // The icon is chosen independently of the color, so a leader who is also a Spectator
            // shows the leader icon. A spectating Friend gets the watch icon tinted with the
            // friend yellow.
            if (userType.HasFlag(RideChatUserType.GroupRideLeader))
            {
                userNameIcon = GRLeaderIcon;
            }
            else if (userType.HasFlag(RideChatUserType.Friend) && userType.HasFlag(RideChatUserType.Spectator))
            {
                userNameIcon = WatchModeFriendIcon;
            }
            else if (userType.HasFlag(RideChatUserType.Spectator))
            {
                userNameIcon = WatchModeIcon;
            }
            else
            {
                userNameIcon = "";
            }
        }
        
        private void ComposeNameAndMessageText(string message)
        {
            // Your own messages show a localized label in place of the stored name.
            var resolvedUserName = userType.HasFlag(RideChatUserType.Me)
                ? I18n.Get("RideChatOwnUserNameLabel")
                : userName;
            
            // The noparse sections make tags typed into names or messages display as plain text.
            nameAndMessage.text = $"{userNameIcon}<b><color={userNameColor}><noparse>{EscapeNoParse(resolvedUserName)}</noparse></color></b> <color=#FFFFFF><noparse>{EscapeNoParse(message)}</noparse></color>";
        }

        /// <summary>
        /// Null input gives null, which the interpolation renders as nothing.
        /// </summary>
        private static string EscapeNoParse(string text)
        {
            // A zero-width space after each '<' keeps user text from closing the noparse section.
            return text?.Replace("<", "<\u200B");
        }
        
        private void OnClick()
        {
            // Passes the raw userName, not the localized label, even for your own messages.
            onClick?.Invoke(userName);
        }
    }   
}
