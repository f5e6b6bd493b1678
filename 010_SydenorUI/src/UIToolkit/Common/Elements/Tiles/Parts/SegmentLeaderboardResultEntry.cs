/*
 * Fills one row of a segment leaderboard template from a leaderboard entry. The constructor looks
 * up the rank, username, picture and time elements and tags the root as a result entry. Set then
 * chooses between a profile picture and a numeric rank, adds a style class for the effort type,
 * and writes the name and time. SetMyResultVisual adds a separate class that marks the viewer's
 * own row.
 */
using System;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts
{
    public class SegmentLeaderboardResultEntry : UitkTemplateScript
    {
        private readonly RemoteImage profileImage;
        private readonly Label rank;
        private readonly Label time;
        private readonly Label userName;

        private const string InvalidValue = "-";

        public SegmentLeaderboardResultEntry(VisualElement root) : base(root)
        {
            rank = Root.AssertQ<Label>("Rank");
            userName = Root.AssertQ<Label>("Username");
            profileImage = Root.AssertQ<RemoteImage>("ProfilePicture");
            time = Root.AssertQ<Label>("Time");
            Root.AddToClassList("result-entry");
        }

        public void Set(RouteSegmentLeaderboardEntry data, int position, bool isFriendLeaderboard)
        {
            // Friend lists show the profile picture in place of the rank. Global lists show the
            // position with a trailing dot, for example "3.".
            if (isFriendLeaderboard)
            {
                profileImage.SetDisplay(true);
                rank.SetDisplay(false);
                profileImage.Url = data.ProfileImageUrl;
            }
            else
            {
                profileImage.SetDisplay(false);
                rank.SetDisplay(true);
                rank.text = $"{position}.";
            }

            // Kom and Qom both add the "kom" class; any other effort type adds no class.
            switch (data.Type)
            {
                case SoldeTia.Bff.Model.Response.RouteSegmentEffortType.Kom:
                case SoldeTia.Bff.Model.Response.RouteSegmentEffortType.Qom:
                    Root.AddToClassList("kom");
                    break;
                case SoldeTia.Bff.Model.Response.RouteSegmentEffortType.Pr:
                    Root.AddToClassList("pr");
                    break;
            }

            userName.text = data.Name;
            // A zero or negative time shows "-" instead of a formatted time.
            time.text = (data.TimeInSeconds > 0)
                ? TimeFormatter.Format(data.TimeInSeconds)
                : InvalidValue;
        }

        public void SetMyResultVisual()
        {
            Root.AddToClassList("my-result");
        }
    }
}
