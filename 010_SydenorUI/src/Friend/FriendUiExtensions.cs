using Sydenor.Backend.Friend.Model;
using Sydenor.UI.Common.Consts;
using UnityEngine;

namespace Sydenor.UI.Friend
{
    public static class FriendUiExtensions
    {
        public static Color GetOnlineStateColor(this FriendOnlineState onlineState)
        {
            // Only the active states (Active, Recording, JoinFreeRide, JoinRace) show the positive
            // colour. Unknown, Offline and any future state fall back to the warning colour.
            return onlineState switch
            {
                FriendOnlineState.Unknown => Colors.Design3.Text.Warning,
                FriendOnlineState.Active => Colors.Design3.Text.Positive,
                FriendOnlineState.Recording => Colors.Design3.Text.Positive,
                FriendOnlineState.JoinFreeRide => Colors.Design3.Text.Positive,
                FriendOnlineState.JoinRace  => Colors.Design3.Text.Positive,
                FriendOnlineState.Offline  => Colors.Design3.Text.Warning,
                _  => Colors.Design3.Text.Warning,
            };
        }
    }
}
