/*
 * Binds one leaderboard result to a cloned row template: avatar, level badge, name, flag, gender,
 * finish time and gap to the winner. It also tints the row for friends and the current user and
 * marks the rank. Its add-friend button runs the caller's async action, showing a spinner
 * meanwhile. On success a requested marker replaces the button, and on failure the button comes
 * back.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.Backend.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;
using Label = UnityEngine.UIElements.Label;

namespace Sydenor.UI.UIToolkit.ActivitySummary.EventLeaderboard
{
public class LeaderboardEntry : UitkTemplateScript
{
private const string FriendBackgroundColorClass      = "background-jonquil-yellow-subtle";
private const string CurrentUserBackgroundColorClass = "background-subtle";
private readonly VisualElement background;
private readonly Button        addFriendButton;
private readonly LoadingSpinner    loadingSpinner;
private readonly VisualElement friendIndicator;
private readonly VisualElement requestedIndicator;
private readonly Label         nameLabel;

public LeaderboardEntry(VisualElement                                              root,
                        ActivitySummaryEventLeaderboardEntryViewModel entry,
                        Func<string, Task>                                         addFriendAction) :
    base(root)
{
    var profileImage = root.AssertQ<RemoteImage>("ProfileImage");
    var flagContainer = root.AssertQ("Flag");
    var levelImage = root.AssertQ<RemoteImage>("LevelImage");
    nameLabel   = root.AssertQ<Label>("NameLabel");
    var genderLabel = root.AssertQ<Label>("GenderLabel");
    var timeLabel   = root.AssertQ<Label>("TimeLabel");
    var gapLabel    = root.AssertQ<Label>("GapLabel");
    background      = root.AssertQ("Background");
    friendIndicator = root.AssertQ("FriendIndicator");
    friendIndicator.SetDisplay(false);
    
    addFriendButton = root.AssertQ<Button>("AddFriendButton");
    // The click starts the async handler without awaiting it, so the UI event returns at once.
    addFriendButton.Clicked(() =>
                            {
                                AddFriendButtonClicked(addFriendAction, entry.FirebaseUid)
                                   .AsyncCall();
                            }, "leaderboard/add-friend");
    // Button, spinner and marker all start hidden; SetState alone decides whether the button
    // appears.
    addFriendButton.SetDisplay(false);

    loadingSpinner = root.AssertQ<LoadingSpinner>("LoadingSpinner");
    loadingSpinner.SetDisplay(false);
    requestedIndicator = root.AssertQ("RequestedIndicator");
    requestedIndicator.SetDisplay(false);
    
    SetState(entry.IsFriend, entry.IsCurrentUser);
    SetRank(entry.Position);

    profileImage.Url     = entry.AvatarUrl;
    levelImage.Url = entry.CareerLevelBadgeUrl;

    nameLabel.text   = entry.Username;

    var flag = new Image {sprite = CountryFlagImage.CreateSprite(entry.CountryCode)};
    flagContainer.Add(flag);

    // Any gender other than Male gets the female key, which Get then translates.
    genderLabel.text = (entry.Gender == UserGender.Male ? "GenderMale" : "GenderFemale").Get();

    timeLabel.text = TimeFormatter.Format(entry.EventResultTime.TotalSeconds, TimeFormat.HoursMinutesSeconds);
    // Hidden rather than removed keeps the gap column's width, so times still line up with other
    // rows.
    if (entry.IsWinner)
        gapLabel.style.visibility = Visibility.Hidden;
    else
        gapLabel.text = "+" + TimeFormatter.Format(entry.Gap.TotalSeconds, TimeFormat.HoursMinutesSeconds);
}

/// <summary>
/// On success the button stays hidden, so the same rider can't be requested twice from this row.
/// </summary>
private async Task AddFriendButtonClicked(Func<string, Task> addFriendAction, string firebaseUid)
{
    // A null action leaves the row unchanged; the button stays visible and clicking does nothing.
    if (addFriendAction == null)
        return;

    addFriendButton.SetDisplay(false);
    loadingSpinner.SetDisplay(true);

    try
    {
        await addFriendAction(firebaseUid);
    }
    catch (Exception)
    {
        // The exception is swallowed, and the button comes back so the user can retry.
        loadingSpinner.SetDisplay(false);
        addFriendButton.SetDisplay(true);
        return;
    }

    loadingSpinner.SetDisplay(false);
    requestedIndicator.SetDisplay(true);
}

private void SetState(bool isFriend, bool isCurrentUser)
{
    // Friend is checked first, so an entry flagged as both friend and current user gets the friend
    // styling.
    if (isFriend)
    {
        friendIndicator.SetDisplay(true);
        background.EnableInClassList(FriendBackgroundColorClass, true);
        return;
    }

    if (isCurrentUser)
    {
        background.EnableInClassList(CurrentUserBackgroundColorClass, true);
        background.EnableInClassList("current-user", true);
        return;
    }

    // Only riders who are neither friends nor the user get the add-friend button.
    addFriendButton.SetDisplay(true);
}

private void SetRank(int rank)
{
    // Any rank of 3 or less, including 0 or negative, takes the icon path with a rank-N class. For
    // example, rank 2 adds rank-2 to both the background and the name label.
    if (rank <= 3)
    {
        background.EnableInClassList("icon-only", true);
        background.EnableInClassList($"rank-{rank}", true);
        nameLabel.EnableInClassList($"rank-{rank}", true);
    }
    else
    {
        background.EnableInClassList("label-only", true);

        var label = background.AssertQ<Label>("Label");
        // For example, rank 7 shows "7.".
        label.text = $"{rank}.";
    }
}
}
}
