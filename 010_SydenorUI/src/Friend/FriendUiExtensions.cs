using Sydenor.Backend.User.Model;
using Sydenor.Backend.Friend.Model;
using Sydenor.UI.Common.Consts;
using UnityEngine;

namespace Sydenor.UI.Friend
{
    public static class FriendUiExtensions
    {
        public static Color GetOnlineStateColor(this UserOnlineState onlineState)
        {
            // Only the active states (Online, InTraining, InEvent, InWorkout) show the positive
            // colour. Unknown, Offline and any future state fall back to the warning colour.
            return onlineState switch
            {
                UserOnlineState.Unknown => Colors.Design3.Text.Warning,
                UserOnlineState.Online => Colors.Design3.Text.Positive,
                UserOnlineState.InTraining => Colors.Design3.Text.Positive,
                UserOnlineState.InEvent => Colors.Design3.Text.Positive,
                UserOnlineState.InWorkout  => Colors.Design3.Text.Positive,
                UserOnlineState.Offline  => Colors.Design3.Text.Warning,
                _  => Colors.Design3.Text.Warning,
            };
        }
    }
}
