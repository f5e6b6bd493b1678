/*
 * Fills one flyby rider row from its view model and runs that rider's add-friend request. The
 * constructor looks up the named child elements of a cloned template, writes the rider's avatar,
 * level badge, name, country flag, gender, team and flyby time into them, and applies the friend
 * state. Clicking the add-friend button passes the rider's uid to the supplied async action. While
 * the action runs, a loading spinner takes the button's place. On success a "requested" element
 * replaces the spinner, and on an exception the button comes back so the rider can be requested
 * again.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.User;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;
    /// <summary>
    /// A single flyby rider item, shows information about the flyby rider (e.g. name, gender, team, career level, etc.)
    /// It will also contain the Add Friend button for riders that are not already friends.
    /// </summary>
    public class FlybyRiderItem : UitkTemplateScript
    {
        /// <summary>
        /// USS class added to the row's "Background" child when the rider is already a friend,
        /// giving friend rows a distinct background.
        /// </summary>
        private const string FriendBackgroundColorClass = "background-jonquil-yellow-subtle";

        private readonly Button addFriendButton;
        private readonly VisualElement requestedVE;
        private readonly LoadingSpinner loadingSpinner;
        private readonly VisualElement friendIndicator;

        public FlybyRiderItem(
            VisualElement root,
            ActivitySummaryFlyByRiderViewModel riderInfo,
            Func<string, Task> addFriendAction
        )
            : base(root)
        {
            var profilePicture = root.AssertQ<RemoteImage>("ProfileImage");
            var flag = root.AssertQ("Flag");
            var levelImage = root.AssertQ<RemoteImage>("LevelImage");
            var nameLabel = root.AssertQ<Label>("NameLabel");
            friendIndicator = root.AssertQ("FriendIndicator");
            var genderLabel = root.AssertQ<Label>("GenderLabel");
            var teamLabel = root.AssertQ<Label>("TeamLabel");
            var timeLabel = root.AssertQ<Label>("TimeLabel");
            addFriendButton = root.AssertQ<Button>("AddFriendButton");
            requestedVE = root.AssertQ("Requested");
            // The requested element and the spinner start hidden, and only AddFriendButtonClicked
            // shows them.
            requestedVE.SetDisplay(false);
            loadingSpinner = root.AssertQ<LoadingSpinner>("Loading");
            loadingSpinner.SetDisplay(false);
            SetState(riderInfo.IsFriend);
            // The click handler does not await the request; it hands the task to AsyncCall, and
            // the lambda keeps the rider's uid for every later click.
            addFriendButton.clicked += () =>
                AddFriendButtonClicked(addFriendAction, riderInfo.FirebaseUid).AsyncCall();

            profilePicture.Url = riderInfo.AvatarUrl;
            levelImage.Url = riderInfo.CareerLevelBadgeUrl;
            nameLabel.text = riderInfo.Username;
            var countryFlag = new Image { sprite = CountryFlagImage.CreateSprite(riderInfo.CountryCode) };
            flag.Add(countryFlag);
            // Every gender value other than Male falls through to the female label.
            genderLabel.text = I18n.Get(riderInfo.Gender == UserGender.Male ? "GenderMale" : "GenderFemale");
            teamLabel.text = riderInfo.Team;
            timeLabel.text = TimeFormatter.Format(riderInfo.FlyByTimeInSeconds);
        }

        private async Task AddFriendButtonClicked(Func<string, Task> addFriendAction, string firebaseUid)
        {
            // With a null action the click does nothing, and the button stays visible.
            if (null == addFriendAction) return;

            // The button's laid-out width is copied before the button is hidden, so the spinner
            // and requested element fill the same width and the row does not shift.
            requestedVE.style.width = addFriendButton.resolvedStyle.width;
            loadingSpinner.style.width = addFriendButton.resolvedStyle.width;
            addFriendButton.SetDisplay(false);
            loadingSpinner.SetDisplay(true);
            try
            {
                await addFriendAction(firebaseUid);
            }
            catch (Exception)
            {
                // The exception is swallowed here. Hiding the spinner and showing the button again
                // lets the user retry.
                loadingSpinner.SetDisplay(false);
                addFriendButton.SetDisplay(true);
                return;
            }

            loadingSpinner.SetDisplay(false);
            requestedVE.SetDisplay(true);
        }

        /// <summary>
        /// Friend rows keep the button displayed but with hidden visibility, so it still takes up
        /// its column and stays aligned with the other rows. Non-friend rows get a visible button
        /// and no friend indicator.
        /// </summary>
        private void SetState(bool isFriend)
        {
            if (isFriend)
            {
                addFriendButton.SetDisplay(true);
                addFriendButton.style.visibility = Visibility.Hidden;
                friendIndicator.SetDisplay(true);
                Root.AssertQ("Background").EnableInClassList(FriendBackgroundColorClass, true);
            }
            else
            {
                addFriendButton.SetDisplay(true);
                friendIndicator.SetDisplay(false);
            }
        }
    }
}
