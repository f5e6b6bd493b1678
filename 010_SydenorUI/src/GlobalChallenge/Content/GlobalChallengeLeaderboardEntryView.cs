/*
 * Renders one leaderboard row: position, avatar, name, country flag and an optional friend badge
 * on the left, with gender, age group, team and distance right-aligned. The caller passes column
 * widths and spacing to Set, which fills the content and measures each label to those limits.
 * LayoutChildren then positions the left cluster from the left edge and the right columns from the
 * right edge. The current user's row and friends' rows get distinct backgrounds.
 */
using Sydenor.Backend.User;
using Sydenor.UI.Common.Formatting;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Avatar;
using Sydenor.UI.Common.Consts;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.Utils.Units;
using TMPro;
using LabelFactory = Sydenor.UI.Common.Factories.LabelFactory;

namespace Sydenor.UI.GlobalChallenge.Content
{
	public class GlobalChallengeLeaderboardEntryView : UIView
	{
		private UIImage backgroundImage;
		private AvatarView avatarView;
		private UIImage countryImage;
		private GlobalChallengeLeaderboardEntryFriendView friendView;
		private UILabel positionLabel;
		private UILabel nameLabel;
		private UILabel genderLabel;
		private UILabel ageLabel;
		private UILabel teamLabel;
		private UILabel distanceLabel;

		/// <summary>
		/// Kept from Set because LayoutChildren needs the spacing on later layout passes.
		/// </summary>
		private float columnSpacing;

		protected override void Initialize()
		{
			base.Initialize();

			backgroundImage = UIRect.Create<UIImage>(transform, "backgroundImage");
			backgroundImage.Color = Colors.Design3.Background.Canvas;

			avatarView = UIRect.Create<AvatarView>(transform, "avatarView");
			avatarView.Size = new UnityEngine.Vector2(48, 48);
			avatarView.BorderWidth = 0;

			countryImage = UIRect.Create<UIImage>(transform, "countryImage");
			countryImage.Size = new UnityEngine.Vector2(28, 20);

			friendView = UIRect.Create<GlobalChallengeLeaderboardEntryFriendView>(transform, "friendView");
			friendView.Size = new UnityEngine.Vector2(64, 47);
			friendView.Hidden = true;

			positionLabel = LabelFactory.Design3.Create(transform, "positionLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Default);

			nameLabel = LabelFactory.Design3.Create(transform, "nameLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Default);
			nameLabel.EnableWordWrapping = false;
			nameLabel.OverflowMode = TextOverflowModes.Ellipsis;

			genderLabel = LabelFactory.Design3.Create(transform, "genderLabel", LabelStyles.Text24, Colors.Design3.Text.Muted);

			ageLabel = LabelFactory.Design3.Create(transform, "ageLabel", LabelStyles.Text24, Colors.Design3.Text.Muted);

			teamLabel = LabelFactory.Design3.Create(transform, "teamLabel", LabelStyles.Text24, Colors.Design3.Text.Muted);
			teamLabel.EnableWordWrapping = false;
			teamLabel.OverflowMode = TextOverflowModes.Ellipsis;

			distanceLabel = LabelFactory.Design3.Create(transform, "distanceLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Accent);
		}

		public void Set(float columnWidth, float teamColumnWidth, float nameLabelMaxWidth, float columnSpacing, GlobalChallengeLeaderboardEntryData entryData, bool isUser, UnitSystem unitSystem)
		{
			this.columnSpacing = columnSpacing;
			avatarView.Url = entryData.AvatarUrl;
			positionLabel.Text = $"{entryData.Position}.";
			nameLabel.Text = entryData.UserName;
			// Any gender value other than Male selects the GenderFemale text.
			genderLabel.Text = I18n.Get(entryData.Gender == UserGender.Male ? "GenderMale" : "GenderFemale");
			ageLabel.Text = entryData.AgeGroup;
			teamLabel.Text = entryData.Team;
			distanceLabel.Text = Units.FormatDistance(entryData.Distance, unitSystem);
			countryImage.Sprite = new CountryCode(entryData.CountryCode, true).CreateSprite();

			// Colours and the friend badge are reset first, so a reused row does not keep the
			// previous entry's state.
			backgroundImage.Color = Colors.Design3.Background.Canvas;
			friendView.Hidden = true;
			// The user check comes first, so a row for the user who is also a friend gets the user
			// background and no badge.
			if (isUser)
			{
				backgroundImage.Color = Colors.Design3.Background.Subtle;
			}
			else if (entryData.IsFriend)
			{
				backgroundImage.Color = Colors.Design3.NonContextual.JonquilYellow.Subtle;
				friendView.Active = true;
				// The badge and its 16 gap come out of the name's allowance. For example, 300
				// becomes 300 − 64 − 16 = 220.
				nameLabelMaxWidth -= friendView.Width + 16;
			}

			// The position number may use at most half a column's width.
			positionLabel.TrimSize(columnWidth / 2);
			nameLabel.TrimSize();
			// The name is measured at its natural width first and constrained only when that
			// exceeds the allowance. Short names stay tight, and longer ones are cut with the
			// ellipsis set in Initialize.
			if (nameLabel.Width > nameLabelMaxWidth)
			{
				nameLabel.TrimSize(nameLabelMaxWidth);
			}

			genderLabel.TrimSize(columnWidth);
			ageLabel.TrimSize(columnWidth);
			teamLabel.TrimSize(teamColumnWidth);
			distanceLabel.TrimSize(columnWidth);

			NeedsLayoutChildren = true;
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();

			backgroundImage.Size = Size;

			positionLabel.CenterY = Height / 2;
			avatarView.CenterY = Height / 2;
			nameLabel.CenterY = Height / 2;
			genderLabel.CenterY = Height / 2;
			ageLabel.CenterY = Height / 2;
			teamLabel.CenterY = Height / 2;
			distanceLabel.CenterY = Height / 2;
			countryImage.CenterY = Height / 2;
			friendView.CenterY = Height / 2;

			// The right-hand columns chain leftwards from a 24 padding, each separated by the
			// stored column spacing.
			distanceLabel.Right = Width - 24;
			teamLabel.Right = distanceLabel.Left - columnSpacing;
			ageLabel.Right = teamLabel.Left - columnSpacing;
			genderLabel.Right = ageLabel.Left - columnSpacing;
			// The left cluster chains rightwards with 16 gaps. The flag and badge follow the
			// name's measured width, so they move with the name's length.
			positionLabel.Left = 24;
			avatarView.Left = positionLabel.Right + 16;
			nameLabel.Left = avatarView.Right + 16;
			countryImage.Left = nameLabel.Right + 16;
			friendView.Left = countryImage.Right + 16;
		}
	}
}
