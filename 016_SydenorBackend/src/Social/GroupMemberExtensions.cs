/*
 * Maps a user's online state to a translated status label for group member lists; any state not
 * matched, offline included, falls through to the offline text.
 */
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.Social
{
    public static class GroupMemberExtensions
    {
        public static string GetOnlineStateText(this UserOnlineState onlineState) =>
            onlineState switch
            {
                UserOnlineState.Online => I18n.Get("SocialGroupMemberStatusOnline"),
                UserOnlineState.InTraining => I18n.Get("SocialGroupMemberStatusInTraining"),
                UserOnlineState.InEvent => I18n.Get("SocialGroupMemberStatusInEvent"),
                UserOnlineState.InWorkout => I18n.Get("SocialGroupMemberStatusInWorkout"),
                _ => I18n.Get("SocialGroupMemberStatusOffline"),
            };
    }
}
