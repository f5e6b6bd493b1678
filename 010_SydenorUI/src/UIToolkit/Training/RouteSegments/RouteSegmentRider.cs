/*
 * Holds one row of the segment leaderboard. A row is built either from a stored effort or from the
 * local rider's profile, and both ways then run the root constructor, which finds the row's
 * elements. TimeInSeconds is the value rows are ranked by. The time label changes by the segment's
 * phase: it shows a live time, a signed gap, or the stored total. The widget decides which of
 * these to call.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.User.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.RouteSegments
{
    public class RouteSegmentRider : UitkTemplateScript
    {
        private readonly VisualElement rider;
        private readonly RemoteImage avatarImage;
        private readonly Label name;
        private readonly Label time;

        /// <summary>
        /// Ranking key. It is the effort's total for past efforts, and 0 for the local rider until
        /// UpdateTotalTime sets the finish time.
        /// </summary>
        public double TimeInSeconds { get; private set; }
        public string FirebaseUid { get; }
        public bool IsLeader { get; private set; }
        /// <summary>
        /// Set by the widget on each refresh. When null, the row ranks by TimeInSeconds instead of
        /// live position.
        /// </summary>
        public double? LastDistanceForSort { get; set; }

        /// <summary>
        /// A row counts as the leader when the effort is a Kom or Qom. Friend status is passed in
        /// by the caller.
        /// </summary>
        public RouteSegmentRider(VisualTreeAsset asset, RouteSegmentEffort effort, bool isFriend) : this(asset.CloneTree())
        {
            TimeInSeconds = effort.TimeInSeconds;
            FirebaseUid = effort.Rider.FirebaseUid;

            avatarImage.Url = effort.Rider.ProfileImageUrl;
            name.text = effort.Rider.Name;
            IsLeader = effort.Type is RouteSegmentEffortType.Kom or RouteSegmentEffortType.Qom;

            rider.EnableInClassList("current", false);
            rider.EnableInClassList("leader", IsLeader);
            rider.EnableInClassList("friend", isFriend);
            rider.EnableInClassList("pr", effort.Type == RouteSegmentEffortType.Pr);
            rider.EnableInClassList("beat-me", effort.Type == RouteSegmentEffortType.BeatMe);

            time.text = TimeFormatter.Format(effort.TimeInSeconds);
        }

        /// <summary>
        /// The local rider's row starts with no time and a placeholder label, and it carries the
        /// "current" class so it can be styled apart from other rows.
        /// </summary>
        public RouteSegmentRider(VisualTreeAsset asset, IUserProfile mainRiderProfile) : this(asset.CloneTree())
        {
            TimeInSeconds = 0;
            FirebaseUid = mainRiderProfile.FirebaseUid;

            avatarImage.Url = mainRiderProfile.ProfileImageUrl;
            name.text = mainRiderProfile.Username;

            rider.EnableInClassList("current", true);
            rider.EnableInClassList("leader", false);
            rider.EnableInClassList("friend", false);
            rider.EnableInClassList("pr", false);
            rider.EnableInClassList("beat-me", false);

            time.text = "-:--";
        }

        /// <summary>
        /// Every other constructor runs this one first. This one looks up the elements both of them
        /// write to, so these four named elements must exist in the template.
        /// </summary>
        public RouteSegmentRider(VisualElement root) : base(root)
        {
            rider = Root.AssertQ("Background");
            avatarImage = Root.AssertQ<RemoteImage>("AvatarImage");
            name = Root.AssertQ<Label>("Name");
            time = Root.AssertQ<Label>("Time");
        }

        public void SetTimeDiff(double timeDiff)
        {
            // The sign prefix comes from timeDiff, and zero gets "+". The value passed to the
            // formatter keeps its sign.
            time.text = (timeDiff >= 0 ? "+" : "-") + TimeFormatter.Format(timeDiff);
        }

        public void SetTime(double timeDiff)
        {
            time.text = TimeFormatter.Format(timeDiff);
        }

        public void SetTotalTime()
        {
            time.text = TimeFormatter.Format(TimeInSeconds);
        }

        /// <summary>
        /// Only stores the value. The label keeps its old text until SetTotalTime is called.
        /// </summary>
        public void UpdateTotalTime(double time)
        {
            TimeInSeconds = time;
        }
    }
}
