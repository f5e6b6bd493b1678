using Sydenor.Backend;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training.Riders;
using MPCommon.Messages;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Training.Extensions;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Training.AR.RiderTitle
{
    /// <summary>
    /// View containing rider name, power and ftp level for showing near the rider. The view has a particular size.
    /// Height depends on the font used.
    /// </summary>
    public class RiderLabelView : RiderLabelBase
    {
        /// <summary>
        /// Rider name row with current power.
        /// </summary>
        public RiderNameView NameView { get; private set; }

        /// <summary>
        /// Bottom side power bar.
        /// </summary>
        public RiderPowerBarView PowerBarView { get; private set; }

        /// <summary>
        /// Kudos text above the rider.
        /// </summary>
        public RiderKudosView KudosView { get; private set; }

        /// <summary>
        /// Leader icon below the rider.
        /// </summary>
        public RiderLeaderView LeaderView { get; private set; }

        /// <summary>
        /// Route segment stats below the rider.
        /// </summary>
        public RiderRouteSegmentView RouteSegmentView { get; private set; }

        /// <summary>
        /// Whether the rider is the leader.
        /// </summary>
        private bool isLeader = false;

        /// <summary>
        /// Display last received kudos.
        /// </summary>
        /// <param name="type">KudosType enum value.</param>
        public void ShowKudos(KudosType type)
        {
            KudosView.ShowKudos(type);
        }

        /// <summary>
        /// Initialize the label with the rider data.
        /// </summary>
        public void Init(IRouteRider rider, Color riderBgColor, bool isFriend, bool isLeader, ActivityTrainingType activityTrainingType)
        {
            this.isLeader = isLeader;
            NameView.SetName(
                string.IsNullOrWhiteSpace(rider.Username) ? rider.NameShort : rider.Username
            );
            NameView.BackgroundColor = riderBgColor;
			// The name is set first, because SetPreferredSize below measures it together with the
			// icon states set here.
			NameView.SetRideMode(rider, activityTrainingType);

			if (isFriend)
            {
                NameView.ShowFriendIcon();
            }
            NameView.SetPreferredSize();

            if (isLeader)
            {
                // Show is called only for leaders. The EnableLeaderFlag setter also checks
                // isLeader, so the flag cannot show an indicator whose image was never created.
                LeaderView.Show();
            }

            // A rider that is not a SegmentRider passes null here, which keeps the segment view
            // hidden.
            RouteSegmentView.Show(rider as SegmentRider);
        }

        /// <summary>
        /// Suggests to show the name row.
        /// </summary>
        public override bool EnableName
        {
            get => NameView.Active;
            set
            {
                NameView.Active = value;
                // The power bar needs both the name row and its own Enabled flag; EnablePowerBar
                // applies the same rule from the other side.
                PowerBarView.Active = value && PowerBarView.Enabled;
                NeedsLayoutChildren = true;
            }
        }

        /// <summary>
        /// Suggests to show/hide the power value text.
        /// </summary>
        public bool EnablePowerText
        {
            get => NameView.EnablePowerValue;
            set => NameView.EnablePowerValue = value;
        }

        /// <summary>
        /// Suggests to show the bottom side power bar.
        /// </summary>
        public bool EnablePowerBar
        {
            get => PowerBarView.Enabled;
            set
            {
                PowerBarView.Enabled = value;
                PowerBarView.Active = EnableName && value;
            }
        }

        /// <summary>
        /// Suggests to show the kudos text.
        /// </summary>
        public override bool EnableKudos
        {
            get => KudosView.Active;
            set => KudosView.Active = value;
        }

        /// <summary>
        /// Suggests to show the leader indicator.
        /// </summary>
        public override bool EnableLeaderFlag
        {
            get => LeaderView.Active;
            // Turning the flag on has no effect for non-leaders.
            set => LeaderView.Active = value && isLeader;
        }

        public override bool EnableRouteSegmentFlag
        {
            get => RouteSegmentView.Active;
            // The segment indicator is hidden for non-segment riders and once the rider has
            // reached the segment finish.
            set => RouteSegmentView.Active = value && RouteSegmentView.CanBeShown;
        }

        protected override void Initialize()
        {
            base.Initialize();

            LeaderView = Create<RiderLeaderView>(transform, "LeaderView");
            RouteSegmentView = Create<RiderRouteSegmentView>(transform, "RouteSegmentView");
            // Children are created before any Init or Enable* call, because those members
            // dereference them.
            NameView = Create<RiderNameView>(transform, "NameView");
            PowerBarView = Create<RiderPowerBarView>(transform, "PowerBarView");
            KudosView = Create<RiderKudosView>(transform, "KudosView");
        }

        /// <summary>
        /// Set the size of the whole view to suit the name row and power progress ratio.
        /// </summary>
        public void SetPreferredSize()
        {
            NameView.SetPreferredSize();

            NeedsLayoutChildren = true;
            LayoutChildrenIfNeeded();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // position for the name label
            NameView.CenterX = Width / 2;
            NameView.Top = 0;

            PowerBarView.CenterX = Width / 2;
            PowerBarView.Bottom = Height;

            KudosView.CenterX = Width / 2;
            // The kudos sits 16 units above the name row, or at the bottom edge when the name row
            // is hidden.
            KudosView.Bottom = NameView.Active ? NameView.Top - 16 : Height;

            // position for the leader indicator
            LeaderView.CenterX = Width / 2;
            LeaderView.Bottom = Height;

            RouteSegmentView.CenterX = Width / 2;
            RouteSegmentView.Bottom = Height;
        }
    }
}
