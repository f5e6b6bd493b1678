/*
 * Fills one leaderboard row from entry data once, at construction. It sets the background class,
 * rank, avatar, name, flag, friend indicator, gender category, age group, team and distance.
 */
using Sydenor.Backend.User;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Units;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class GlobalChallengeLeaderboardEntry : UitkTemplateScript
    {
        private const string FriendBackgroundColorClass = "background-jonquil-yellow-subtle";
        private const string CurrentUserBackgroundColorClass = "background-subtle";

        public GlobalChallengeLeaderboardEntry(VisualElement root, GlobalChallengeLeaderboardEntryData entry, bool isCurrentUser, UnitSystem unitSystem) : base(root)
        {
            var background = root.AssertQ("Background");

            // The current-user highlight takes precedence. A row that is both the user and a
            // friend gets only the subtle background.
            if (isCurrentUser)
            {
                background.AddToClassList(CurrentUserBackgroundColorClass);
            }
            else if (entry.IsFriend)
            {
                background.AddToClassList(FriendBackgroundColorClass);
            }

            // The rank gets a trailing dot, so position 3 shows "3.".
            root.AssertQ<Label>("RankLabel").text = $"{entry.Position}.";
            root.AssertQ<RemoteImage>("ProfileImage").Url = entry.AvatarUrl;
            root.AssertQ<Label>("NameLabel").text = entry.UserName;
            root.AssertQ<FlagImage>("FlagImage").CountryCode = entry.CountryCode;
            // The friend indicator is hidden on the user's own row.
            root.AssertQ("FriendIndicator").SetDisplay(entry.IsFriend && !isCurrentUser);
            // Any gender other than Male shows the female label.
            root.AssertQ<Label>("CategoryLabel").text = I18n.Get(entry.Gender == UserGender.Male ? "GenderMale" : "GenderFemale");
            root.AssertQ<Label>("AgeLabel").text = entry.AgeGroup;
            root.AssertQ<Label>("TeamLabel").text = entry.Team;

            // The distance is formatted in the unit system the leaderboard passes in.
            root.AssertQ<Label>("DistanceLabel").text = Units.FormatDistance(entry.Distance, unitSystem);
        }
    }
}
