using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Training.Extensions;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Training.AR.RiderTitle
{
    /// <summary>
    /// Rider name row with current power, shown above the rider.
    /// </summary>
    public class RiderNameView : UIView
    {
        /// <summary>
        /// Default height of the view.
        /// </summary>
        private const float DefaultHeight = 36;

        /// <summary>
        /// Width of the separator between RiderNameView and PowerStatView.
        /// </summary>
        private const float SeparatorWidth = 1;

        /// <summary>
        /// Width around elements.
        /// </summary>
        private const float HorizontalSpacing = 8;

        /// <summary>
        /// Width of the entire right side (where the current estimated power value is shown),
        /// including the separator.
        /// </summary>
        private const float RightSideWidth = 52;

        /// <summary>
        /// Friend icon size.
        /// </summary>
        private const float IconSize = 24;

        /// <summary>
        /// Ride mode icon size.
        /// </summary>
        private const float RideModeIconSize = 22f;

        /// <summary>
        /// Space between ride mode icon and friend icon/name label.
        /// </summary>
        private const float RideModeIconSpacing = 4f;

        /// <summary>
        /// Friend indicator.
        /// </summary>
        private UIImage icon;

        private UIImage rideModeIcon;

        /// <summary>
        /// Bar separating rider name and Cadence/Pwr label.
        /// </summary>
        private UIView separator;

        /// <summary>
        /// Row with the rider's name, aligned center horizontally.
        /// </summary>
        private UILabel nameLabel;

        /// <summary>
        /// Control over visibility of the entire right side of the view (with power or other data).
        /// </summary>
        private bool powerValueEnabled;

        /// <summary>
        /// Row with the power/cadence value.
        /// </summary>
        private UILabel valueLabel;

        /// <summary>
        /// Row with the power/cadence value unit.
        /// </summary>
        private UILabel unitLabel;

        /// <summary>
        /// Control over visibility of the entire right side of the view (with power or other data).
        /// </summary>
        public bool EnablePowerValue
        {
            get => powerValueEnabled;
            set
            {
                // Change-only guard: setting the same value does not trigger a relayout.
                if (powerValueEnabled != value)
                {
                    powerValueEnabled = value;
                    // Null checks allow this setter to run before Initialize has created the
                    // labels.
                    if (valueLabel != null)
                    {
                        valueLabel.Active = value;
                    }
                    if (unitLabel != null)
                    {
                        unitLabel.Active = value;
                    }
                    if (separator != null)
                    {
                        separator.Active = value;
                    }

                    NeedsLayoutChildren = true;
                    // The width depends on whether the right side is shown, so the view is resized
                    // right away.
                    SetPreferredSize();
                }
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            // first row
            nameLabel = LabelFactory.Design3.Create(
                transform,
                "nameLabel",
                Common.Styles.LabelStyles.Text22ExtraBold,
                Colors.Design3.Text.Default
            );
            nameLabel.OverflowMode = TextOverflowModes.Ellipsis;
            nameLabel.EnableWordWrapping = false;

            // second row
            valueLabel = LabelFactory.Design3.Create(
                transform,
                "nameLabel",
                Common.Styles.LabelStyles.Text18ExtraBold,
                Colors.Design3.Text.Default
            );
            valueLabel.HorizontalAlignment = HorizontalAlignmentOptions.Center;
            unitLabel = LabelFactory.Design3.Create(
                transform,
                "nameLabel",
                Common.Styles.LabelStyles.Text12Bold,
                Colors.Design3.Text.Default
            );
            unitLabel.HorizontalAlignment = HorizontalAlignmentOptions.Center;

            // separator
            separator = UIRect.Create<UIView>(transform, "separator");
            separator.BackgroundColor = Colors.White40;

            // friend icon
            icon = UIRect.Create<UIImage>(transform, "icon");
            icon.Size = new Vector2(IconSize, IconSize);
            icon.Active = false;

            // ride mode icon
            rideModeIcon = UIRect.Create<UIImage>(transform, "rideModeIcon");
            rideModeIcon.Size = new Vector2(RideModeIconSize, RideModeIconSize);
            rideModeIcon.PreserveAspect = true;
            rideModeIcon.Active = false;

            // The power side starts enabled, to match the labels, which are active when created.
            powerValueEnabled = true;
        }

        /// <summary>
        /// Set new rider name.
        /// </summary>
        /// <param name="riderName">Formatted rider name.</param>
        public void SetName(string riderName)
        {
            nameLabel.Text = riderName;
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Set new rider power/cadence value.
        /// </summary>
        /// <param name="value">String with new value.</param>
        public void SetPowerValue(string value)
        {
            valueLabel.Text = value;
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Set new rider power/cadence value unit.
        /// </summary>
        /// <param name="unit">String with new value unit.</param>
        public void SetPowerUnit(string unit)
        {
            // The null-conditional passes null through, so a null unit does not throw.
            unitLabel.Text = unit?.ToUpper();
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Display a friend icon near the name label.
        /// </summary>
        public void ShowFriendIcon()
        {
            icon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-user-star");
            icon.Active = true;

            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Display a ride mode icon near the name label.
        /// </summary>
        public void SetRideMode(IRouteRider rider, ActivityTrainingType trainingType)
        {
            // The icon defaults to active, and each branch below that does not apply turns it back
            // off.
            rideModeIcon.Active = true;
            
			if (rider is GhostRider)
            {
                rideModeIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-ghost");
            }
            else if (rider is PacePartnerRider || rider is VirtualRider)
            {
                rideModeIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-pace-partners");
            }
            else if (rider is SegmentRider)
            {
                rideModeIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-stopwatch");
                rideModeIcon.Color = Colors.Design3.NonContextual.PlatinumGray.Muted;
            }
            else if (rider is NetRider netRider)
            {
                // No icon is shown when a networked rider rides in the same mode as the local
                // activity.
                if (SameRideModeAsMainRider(netRider, trainingType)) {
                    rideModeIcon.Active = false;
                    return;
                }

                switch (netRider.RideMode)
                {
                    case NetRiderRideMode.Ride:
                        rideModeIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-ride-default-alt");
                        break;
                    case NetRiderRideMode.Workout:
                        rideModeIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-workout");
                        break;
                    case NetRiderRideMode.GroupRide:
                    case NetRiderRideMode.Race:
                    case NetRiderRideMode.Unknown:
                    default:
                        // Group ride, race and unknown modes have no icon and skip the relayout
                        // below.
                        rideModeIcon.Active = false;
                        return;
                }

                rideModeIcon.Color = netRider.GetNetRiderColor();
            }
            else
            {
                rideModeIcon.Active = false;
            }


            NeedsLayoutChildren = true;
        }

        private bool SameRideModeAsMainRider(NetRider rider, ActivityTrainingType trainingType)
        {
            // A `when` guard applies to the whole `or` pattern. For example, Route only matches
            // when the rider's mode is Ride.
            return trainingType switch
            {
                ActivityTrainingType.Route or
                ActivityTrainingType.FreeRide or
                ActivityTrainingType.CreatorPreview when rider.RideMode is NetRiderRideMode.Ride => true,
                ActivityTrainingType.Workout or
                ActivityTrainingType.WorkoutFtpTest or
                ActivityTrainingType.PowerControlWorkout or
                ActivityTrainingType.SlopeControlWorkout when rider.RideMode == NetRiderRideMode.Workout => true,
                ActivityTrainingType.Race when rider.RideMode is NetRiderRideMode.Race => true,
                ActivityTrainingType.GroupRide when rider.RideMode is NetRiderRideMode.GroupRide => true,
                _ => false
            };
        }

        /// <summary>
        /// Set the minimum size around all elements of the view.
        /// </summary>
        public void SetPreferredSize()
        {
            // Layout runs first so that nameLabel.Right reflects the current text and icons.
            LayoutChildren();

            Height = DefaultHeight;

            // Width is the right edge of the name plus 8 spacing, plus the separator and power
            // side, plus the friend icon. If the friend icon is shown, its width is counted twice:
            // once in nameLabel.Right and once here.
            float minWidth = nameLabel.Right + 8;
            if (powerValueEnabled)
            {
                minWidth += separator.Width + RightSideWidth;
            }
            if (icon.Active)
            {
                minWidth += icon.Width + 8;
            }

            Width = minWidth;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // position for the separator between name row and power row
            separator.Height = Height;
            separator.Width = SeparatorWidth;

            nameLabel.TrimSize();
            // Names are capped at 140 wide; the ellipsis overflow mode truncates anything longer.
            nameLabel.Width = Mathf.Min(nameLabel.Width, 140);

            nameLabel.CenterY = Height / 2;

            // ride mode icon

            var left = HorizontalSpacing;
            
			if (rideModeIcon.Active)
			{
                rideModeIcon.CenterY = nameLabel.CenterY;
				rideModeIcon.Left = 8;
                left += rideModeIcon.Width + RideModeIconSpacing;
			}
            
			// The name starts after the ride mode icon when that icon is shown, and otherwise at
			// the plain 8 spacing.
			nameLabel.Left = left;
            var nextLeft = nameLabel.Right;

            // friend icon

            if (icon.Active)
            {
                icon.CenterY = nameLabel.CenterY;
                icon.Left = nextLeft + HorizontalSpacing;
                nextLeft = icon.Right;
            }

            // power value and unit

            if (powerValueEnabled)
            {
                // position for the separator between name row and power row

                separator.Left = nextLeft + HorizontalSpacing;

                valueLabel.Width = RightSideWidth;
                valueLabel.Height = 18;
                unitLabel.Width = RightSideWidth;
                unitLabel.Height = 16;

                unitLabel.Bottom = Height - 1;
                valueLabel.Top = 1;

                // The value and unit labels share the column to the right of the separator.
                unitLabel.Left = valueLabel.Left = separator.Right;
            }
        }
    }
}
