/*
 * Fills one row of the club leaderboard screen from a member's data and styles it by rank, current
 * user, friendship and the active sort. The constructor looks up the named child elements, builds
 * the ordered label list, wires the friend button and then calls SetData. SetData writes the
 * formatted values, toggles background classes and finally calls SetLabelsStyle. The friend button
 * hides itself once its action has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Social.Club
{
	using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;
	public class ClubLeaderboardScreenItem : UitkTemplateScript
	{
		private readonly VisualElement background;
		private readonly Label positionLabel;
		private readonly RemoteImage profileImage;
		private readonly Label userNameLabel;
		private readonly FlagImage countryFlag;
		private readonly Button friendButton;
		private readonly Label distanceLabel;
		private readonly Label elevationGainLabel;
		private readonly Label indoorLabel;
		private readonly Label outdoorLabel;
		private readonly Label activeTimeLabel;
		private readonly Label memberSinceLabel;

		/// <summary>
		/// These are two class pairs toggled on each label, one for weight (regular or extra bold)
		/// and one for colour (muted, or default for the current user). Within each pair exactly
		/// one class is enabled.
		/// </summary>
		private const string LabelStyleNormalClass = "regular24";
		private const string LabelStyleHighlightClass = "extra-bold24";
		private const string LabelColorNormalClass = "muted";
		private const string LabelColorCurrentUserClass = "default";

		private readonly List<Label> labels;

		public ClubLeaderboardScreenItem(VisualElement root, ClubLeaderboardScreenItemData data,
			ClubLeaderboardManager.SortingParameter sortingParameter, Action friendRequestAction) : base(root)
		{
			background = root.AssertQ<VisualElement>("Background");
			positionLabel = root.AssertQ<Label>("PositionLabel");
			profileImage = root.AssertQ<RemoteImage>("ProfileImage");
			userNameLabel = root.AssertQ<Label>("UserName");
			friendButton = root.AssertQ<Button>("FriendButton");
			distanceLabel = root.AssertQ<Label>("Distance");
			elevationGainLabel = root.AssertQ<Label>("ElevationGain");
			indoorLabel = root.AssertQ<Label>("Indoor");
			outdoorLabel = root.AssertQ<Label>("Outdoor");
			activeTimeLabel = root.AssertQ<Label>("ActiveTime");
			memberSinceLabel = root.AssertQ<Label>("MemberSince");
			countryFlag = root.AssertQ<FlagImage>("FlagImage");

			// The order matters: SetLabelsStyle compares each label's index with the integer value
			// of the sorting parameter. Index 0 (distance) matches the value 0, index 1 (elevation
			// gain) matches 1, and so on.
			labels = new List<Label>
			{
				distanceLabel, elevationGainLabel, indoorLabel, outdoorLabel, activeTimeLabel, memberSinceLabel,
				positionLabel, userNameLabel
			};

			// The action is checked for null only at click time, inside OnFriendButtonClicked.
			friendButton.Clicked(() => { OnFriendButtonClicked(friendRequestAction); }, "friend-button");
			SetData(data, sortingParameter);
		}

		private void SetData(ClubLeaderboardScreenItemData data, ClubLeaderboardManager.SortingParameter sortingParameter)
		{
			// With null data the template's texts stay as they are, and no classes are toggled.
			if (data == null)
				return;

			// The position gets a trailing dot, so 3 is shown as "3.".
			positionLabel.text = $"{data.Position}.";
			profileImage.Url = data.ProfileImageUrl;
			userNameLabel.text = data.UserName;
			var distance = UnitFormatter.Format(Units.FormatDistanceParts(UnitSystem, data.DistanceMeters));
			distanceLabel.text = distance;
			var climb = Units.FormatClimb(data.AscendedMeters, UnitSystem);
			elevationGainLabel.text = climb;
			var indoor = UnitFormatter.Format(Units.FormatDistanceParts(UnitSystem, data.IndoorDistanceMeters));
			indoorLabel.text = indoor;
			var outdoor = UnitFormatter.Format(Units.FormatDistanceParts(UnitSystem, data.OutdoorDistanceMeters));
			outdoorLabel.text = outdoor;
			// Every "min" in the formatted duration is shortened to "m".
			var activeTime = TimeFormatter.Format(data.DurationSeconds).Replace("min", "m");
			activeTimeLabel.text = activeTime;
			// ToShortDateString uses the current culture's short date pattern.
			var memberSince = data.JoinedAt.ToShortDateString();
			memberSinceLabel.text = memberSince;
			// The country code is matched ignoring case, and a code that is not in the list, null
			// included, hides the flag. The flag is given the list's own code, not the raw input.
			var country = MPCommon.Messages.CountryIso3166.Countries.FirstOrDefault(country =>
				string.Equals(country.TwoLetterCode, data.CountryCode, StringComparison.OrdinalIgnoreCase));
			if (country == null)
				countryFlag.SetDisplay(false);
			else
			{
				countryFlag.SetDisplay(true);
				countryFlag.CountryCode = country.TwoLetterCode;
			}

			// At most one of first, second and third can be set, while user and friend can combine
			// with a rank.
			background.EnableInClassList("first", data.Position == 1);
			background.EnableInClassList("second", data.Position == 2);
			background.EnableInClassList("third", data.Position == 3);
			background.EnableInClassList("user", data.IsCurrentUser);
			background.EnableInClassList("friend", data.IsFriend);
			// The friend button is shown only for other members who are not yet friends.
			friendButton.SetDisplay(!data.IsCurrentUser && !data.IsFriend);
			SetLabelsStyle(data.IsCurrentUser, sortingParameter);
		}

		private void SetLabelsStyle(bool isCurrentUser, ClubLeaderboardManager.SortingParameter sortingParameter)
		{
			for (var i = 0; i < labels.Count; i++)
			{
				// A label is highlighted when the row is the current user's or when its index
				// equals the sort value. With value 1, other members' rows highlight only
				// elevation gain.
				var highlight = isCurrentUser || i == (int) sortingParameter;

				labels[i].EnableInClassList(LabelStyleHighlightClass, highlight);
				labels[i].EnableInClassList(LabelStyleNormalClass, !highlight);
				labels[i].EnableInClassList(LabelColorCurrentUserClass, isCurrentUser);
				labels[i].EnableInClassList(LabelColorNormalClass, !isCurrentUser);
			}
		}

		private void OnFriendButtonClicked(Action friendRequestAction)
		{
			// With a null action the click does nothing and the button stays visible.
			if (friendRequestAction == null)
				return;

			friendRequestAction.Invoke();
			// Hiding the button after the invocation stops the same row from sending the request
			// again.
			friendButton.SetDisplay(false);
		}
	}
}
