using Sydenor.Backend.Friend.Model;
using Sydenor.UI.Common.Consts;
using UnityEngine;

namespace Sydenor.UI.Friend
{
    public static class FriendUiExtensions
    {
        public static Color GetOnlineStateColor(this FriendOnlineState onlineState)
        {
            // Only the active states (Online, InTraining, InEvent, InWorkout) show the positive
            // colour. Unknown, Offline and any future state fall back to the warning colour.
            return onlineState switch
            {
                FriendOnlineState.Unknown => Colors.Design3.Text.Warning,
                FriendOnlineState.Online => Colors.Design3.Text.Positive,
                FriendOnlineState.InTraining => Colors.Design3.Text.Positive,
                FriendOnlineState.InEvent => Colors.Design3.Text.Positive,
                FriendOnlineState.InWorkout  => Colors.Design3.Text.Positive,
                FriendOnlineState.Offline  => Colors.Design3.Text.Warning,
                _  => Colors.Design3.Text.Warning,
            };
        }
    }
}
