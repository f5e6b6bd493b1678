/*
 * Shows one event rider as a list row: an avatar with a jersey-coloured border, a leader badge,
 * the name, an optional team name, FTP and age, a country flag and a gender icon. Initialize
 * builds the child views once. SetData fills them from an EventRider, sizes the labels to their
 * text and flags the row for relayout. LayoutChildren then places each child relative to the
 * avatar and the name label, so it relies on the widths SetData computed. The Selected setter
 * recolours the background by sibling-index parity, which keeps alternating stripes in both
 * states.
 */
using Sydenor.Backend.User;
using System;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Avatar;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Models;
using Sydenor.UI.Common.Screens;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Event.StartList
{
    public class RacersListItemView : UIListViewItem
    {
        public const int ViewHeight = 80;
        /// <summary>
        /// SetData clamps the name label to this width. The name starts at x = 52 (avatar at 10,
        /// width 32, plus a 10 gap), so a capped name ends at 282 and the gender icon sits at 287
        /// to 302. That keeps it clear of the FTP column at 312.
        /// </summary>
        private const float NameLabelMaxWidth = 230;

        private const string MaleIconPath = "Images/Design3/gender-male";
        private const string FemaleIconPath = "Images/Design3/gender-female";
        private const string GroupRideLeaderIconPath = "Images/Design3/icon-leader-star";

        /// <summary>
        /// The leader ring is 36 wide and placed at x = 8, behind the 32-wide avatar at x = 10. It
        /// therefore shows as a 2 px black rim around the avatar.
        /// </summary>
        private UIView groupRideLeaderBackgroundView;
        private UIView groupRideLeaderIconBackground;
        private UIImage groupRideLeaderIcon;

        private AvatarView avatarView;
        private UILabel nameLabel;
        private UILabel teamNameLabel;
        private UILabel ftpLabel;
        private UILabel ageLabel;
        private CountryFlagImage flagImage;
        private UIImage genderImage;
        private bool selected;

        public EventRider Data { get; private set; }

        public bool Selected
        {
            get => selected;
            // The colour depends on the sibling index at the moment of assignment. For example,
            // index 0 unselected gets Black25, and index 1 unselected gets Clear. If a row changes
            // position, its colour only updates the next time Selected is assigned.
            set
            {
                selected = value;

                if (selected)
                {
                    BackgroundColor = transform.GetSiblingIndex() % 2 == 1 ? Colors.Blue : Colors.Blue25;
                }
                else
                {
                    BackgroundColor = transform.GetSiblingIndex() % 2 == 1 ? Colors.Clear : Colors.Black25;
                }
            }
        }

        /// <summary>
        /// The leader badge and ring appear only when the rider's FirebaseUid equals the given
        /// leader uid. isExternal switches the name from UserName to first and last name and turns
        /// on the team-name line.
        /// </summary>
        public void SetData(EventRider data, string groupRideLeaderFirebaseUid, bool isExternal)
        {
            Data = data;

            var isLeader = data.FirebaseUid == groupRideLeaderFirebaseUid;
            groupRideLeaderBackgroundView.Active = isLeader;
            groupRideLeaderIconBackground.Active = isLeader;

            avatarView.Url = data.AvatarUrl;

            // An empty or missing jersey colour falls back to the placeholder border colour, so
            // the avatar always has a border.
            avatarView.BorderColor = !string.IsNullOrEmpty(data.JerseyColor)
                ? Backend.Utils.ColorUtils.FromHex(data.JerseyColor)
                : AvatarView.PlaceholderBorderColor;

            nameLabel.Text = isExternal ? $"{data.FirstName} {data.LastName}" : data.UserName;
            // The label takes its text's trimmed width, then is clamped. For example, a trimmed
            // width of 300 becomes 230.
            var size = nameLabel.GetTrimmedSize();
            nameLabel.Width = size.x;

            if (nameLabel.Width > NameLabelMaxWidth)
            {
                nameLabel.Width = NameLabelMaxWidth;
            }

            ftpLabel.Text = $"{I18n.Other.Get("startListFtp")} {data.Ftp}";
            ftpLabel.TrimSize();

            // An age of zero or less leaves the label empty, so riders with no age show only FTP.
            ageLabel.Text = data.Age > 0
                ? $"{I18n.Other.Get("startListAge")} {data.Age}"
                : string.Empty;

            ageLabel.TrimSize();

            // A null team name gives an empty label rather than an exception. The label is hidden
            // for non-external events, and LayoutChildren reads that Active flag to shift the name
            // line.
            teamNameLabel.Text = isExternal && data.TeamName != null ? data.TeamName.Trim() : string.Empty;
            size = teamNameLabel.GetTrimmedSize();
            teamNameLabel.Width = size.x;
            teamNameLabel.Active = isExternal;

            flagImage.CountryCode = data.CountryCode;
            flagImage.SetNativeSize();
            // Label widths and team-label visibility just changed, so positions computed in
            // LayoutChildren must be redone.
            NeedsLayoutChildren = true;
            // Any gender value other than Male loads the female icon.
            genderImage.Sprite = Resources.Load<Sprite>(data.Gender == UserGender.Male ? MaleIconPath : FemaleIconPath);
        }

        protected override void Initialize()
        {
            base.Initialize();

            groupRideLeaderBackgroundView = UIRect.Create<UIView>(transform);
            groupRideLeaderBackgroundView.Size = new Vector2(36, 36);
            groupRideLeaderBackgroundView.SetCornerRadius(18);
            groupRideLeaderBackgroundView.BackgroundColor = global::Sydenor.UI.Common.Consts.Colors.Black;

            avatarView = UIRect.Create<AvatarView>(transform);
            avatarView.BorderWidth = 2;
            avatarView.Size = new Vector2(32, 32);

            // The badge background is parented to the avatar, so it moves with the avatar instead
            // of being positioned separately in the row.
            groupRideLeaderIconBackground = UIRect.Create<UIView>(avatarView.transform);
            groupRideLeaderIconBackground.Size = new Vector2(16, 16);
            groupRideLeaderIconBackground.SetCornerRadius(8);
            groupRideLeaderIconBackground.BackgroundColor = global::Sydenor.UI.Common.Consts.Colors.Black;

            groupRideLeaderIcon = UIRect.Create<UIImage>(groupRideLeaderIconBackground.transform);
            groupRideLeaderIcon.Sprite = Resources.Load<Sprite>(GroupRideLeaderIconPath);
            groupRideLeaderIcon.Size = new Vector2(12, 12);

            var labelColor = global::Sydenor.UI.Common.Consts.Colors.White;

            nameLabel = LabelFactory.Create(transform, 16);
            nameLabel.name = nameof(nameLabel);
            nameLabel.Alignment = TextAnchor.MiddleLeft;
            nameLabel.VerticalOverflow = VerticalWrapMode.Truncate;
            nameLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;
            nameLabel.Color = labelColor;
            nameLabel.Size = new Vector2(125, 22);

            teamNameLabel = LabelFactory.Create(transform, 12);
            teamNameLabel.Size = new Vector2(0, 15);
            teamNameLabel.name = nameof(teamNameLabel);

            ftpLabel = LabelFactory.Create(transform, 14, Fonts.WorkSansBold);
            ftpLabel.name = nameof(ftpLabel);
            ftpLabel.Alignment = TextAnchor.MiddleLeft;
            ftpLabel.VerticalOverflow = VerticalWrapMode.Truncate;
            ftpLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;
            ftpLabel.Color = labelColor;

            ageLabel = LabelFactory.Create(transform, 14, Fonts.WorkSansBold);
            ageLabel.name = nameof(ageLabel);
            ageLabel.Alignment = TextAnchor.MiddleLeft;
            ageLabel.VerticalOverflow = VerticalWrapMode.Truncate;
            ageLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;
            ageLabel.Color = labelColor;

            flagImage = UIRect.Create<CountryFlagImage>(transform, nameof(flagImage));
            flagImage.Size = new Vector2(33, 22);

            genderImage = UIRect.Create<UIImage>(transform, nameof(genderImage));
            genderImage.Size = new Vector2(15, 15);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            groupRideLeaderBackgroundView.Layout(0, 0.5f, 0, 0.5f, 8, 0, 0, 0);
            avatarView.Layout(0, 0.5f, 0, 0.5f, 10, 0, 0, 0);
            groupRideLeaderIconBackground.Layout(1, 0, 0.5f, 0.5f, 0, 5, 5, 0);
            groupRideLeaderIcon.Layout(0.5f, 0.5f, 0.5f, 0.5f, 0, 0, 0, 0);

            // The last offset is 17 only while the team label is visible, matching the 17 given to
            // the team label below, so the two lines stack around the row's centre.
            nameLabel.Layout(0, 0.5f, 0, 0.5f, avatarView.Left + avatarView.Width + 10, 0, 0, teamNameLabel.Active ? 17 : 0);
            // The team label copies nameLabel.Left, and the FTP and age labels then read
            // teamNameLabel.Left. These Layout calls must therefore keep this order.
            teamNameLabel.Layout(0, 0.5f, 0, 0.5f, nameLabel.Left, 17, 0, 0);
            // FTP and age share one x position. Each puts 21 in a different slot, so the two
            // appear as two stacked lines.
            ftpLabel.Layout(0, 0.5f, 0, 0.5f, 10 + teamNameLabel.Left + 250, 21, 0, 0);
            ageLabel.Layout(0, 0.5f, 0, 0.5f, 10 + teamNameLabel.Left + 250, 0, 0, 21);
            flagImage.Layout(1, 0.5f, 1, 0.5f, 0, 0, 15, 0);

            // The gender icon is placed by hand after the name has been laid out, because it reads
            // nameLabel.Right and CenterY.
            genderImage.CenterY = nameLabel.CenterY;
            genderImage.Left = nameLabel.Right + 5;
        }
    }
}
