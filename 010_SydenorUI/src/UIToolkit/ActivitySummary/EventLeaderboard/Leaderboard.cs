/*
 * Fills a Unity UI Toolkit results panel with rows for an event leaderboard and wires gamepad or
 * keyboard navigation across them. Set first shows a loading spinner while the caller marks
 * friends among the results, then rebuilds the list from LeaderboardEntry rows created by
 * CreateResultRow. NestedNavigation then finds those rows again through the result-item class that
 * CreateResultRow adds. It should run after Set, because it reads which add-friend buttons the
 * rows left visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary.EventLeaderboard
{
public class Leaderboard : UitkTemplateScript
{
private const string                    ResultItemUssClassName = "result-item";
private const float                     ItemTopMargin          = 2;
/// <summary>
/// Rows shown before the list is cut off; a current user ranked lower is appended after a
/// separator.
/// </summary>
private const int                       PodiumRidersCount      = 5;
private readonly VisualTreeAsset        entryItem;
private readonly VisualElement          resultsList;
private readonly Button                 fullLeaderboardButton;
private readonly LoadingSpinner         loadingSpinner;
private readonly VisualElement          emptyLine;

public Leaderboard(VisualElement root, VisualTreeAsset entryItem) :
    base(root)
{
    this.entryItem = entryItem;
    resultsList    = root.Q("ResultsList");

    fullLeaderboardButton = root.AssertQ<Button>("FullLeaderboardButton");
    loadingSpinner        = root.AssertQ<LoadingSpinner>("Loading");
    // The separator is detached here so Set can reinsert it only when the current user's row
    // follows a gap.
    emptyLine = resultsList.AssertQ("EmptyLine");
    resultsList.Remove(emptyLine);
}

public async Task Set(ActivitySummaryEventLeaderboardViewModel leaderboard,
                      Func<IEnumerable<ActivitySummaryEventLeaderboardEntryViewModel>, Task> setEntriesAsFriendsFunc,
                      Action showFullLeaderboardAction,
                      Func<string, Task> addFriendAction)

{
    // Fixed height keeps the panel from collapsing while the list is hidden.
    loadingSpinner.style.height = 368;
    loadingSpinner.SetDisplay(true);
    resultsList.SetDisplay(false);

    try
    {
        // A failure here is only logged, so rows still render with whatever friend flags the
        // entries already have.
        await setEntriesAsFriendsFunc(leaderboard.RidersResults);
    }
    catch (Exception e)
    {
        Log.Warn(e, "Failed to identify friends in event results");
    }

    // If the view left its panel during the await, it stops here and the spinner stays up.
    if (Root.panel == null)
        return;

    loadingSpinner.SetDisplay(false);
    resultsList.SetDisplay(true);
    // Clear also removes the separator from any earlier call, so repeated calls never stack rows.
    resultsList.Clear();
    

    // With 8 riders and the user at index 6, indexes 0–4 are added, then at i=5 the separator and
    // the user's row, giving 7 children. With the user at index 2, only indexes 0–2 appear.
    for (var i = 0; i < leaderboard.RidersResults.Count; i++)
    {
        if (i >= PodiumRidersCount)
        {
            resultsList.Add(emptyLine);
            resultsList.Add(CreateResultRow(leaderboard.RidersResults.First(r => r.IsCurrentUser), addFriendAction).Root);
            break;
        }

        var entry = leaderboard.RidersResults[i];
        resultsList.Add(CreateResultRow(entry, addFriendAction).Root);

        // Stops right after the user's own row, so nobody ranked below the user is listed.
        if (entry.IsCurrentUser)
            break;
    }

    fullLeaderboardButton.Clicked(showFullLeaderboardAction, "leaderboard/show-more");
}

/// <summary>
/// Links each row's Background vertically to its neighbours and horizontally to its add-friend
/// button. The caller's up, down, left and right targets serve as the outer edges.
/// </summary>
public void NestedNavigation(INavigationSetup navigation,
                             UitkNavigation.NavTarget up = default,
                             UitkNavigation.NavTarget down = default,
                             UitkNavigation.NavTarget left = default,
                             UitkNavigation.NavTarget right = default)
{
    // Backgrounds come back in tree order, which matches the ranking order Set added rows in.
    var backgrounds = Root.Query(null, ResultItemUssClassName)
                          .ToList()
                          .Select(x => x.AssertQ("Background"))
                          .ToList();

    for (var i = 0; i < backgrounds.Count; i++)
    {
        var background = backgrounds[i];
        var upItem     = i == 0 ? null : backgrounds[i - 1];
        // The last row has no lower neighbour, so Then routes its down move to the
        // full-leaderboard button.
        var downItem   = i == backgrounds.Count - 1 ? null : backgrounds[i + 1];

        var addFriendButton = background.AssertQ<Button>("AddFriendButton");

        // A hidden button is nulled so navigation never lands on an invisible element.
        if (!addFriendButton.GetDisplay())
            addFriendButton = null;

        background.Navigation(navigation)
                  .Left(left.Prepend(addFriendButton))
                  .Right(right.Prepend(addFriendButton))
                  .Up(up.Prepend(upItem))
                  .Down(down.Prepend(downItem.Then(fullLeaderboardButton)));
        
        if (addFriendButton != null)
            addFriendButton.Navigation(navigation)
                           .Left(background)
                           .Right(background)
                           .Up(up.Prepend(upItem))
                           .Down(down.Prepend(downItem.Then(fullLeaderboardButton)));
    }
    
    // Up goes back to the last row, or only to the caller's up target when the list is empty.
    fullLeaderboardButton.Navigation(navigation)
                         .Left(left)
                         .Right(right)
                         .Up(up.Prepend(backgrounds.LastOrDefault()))
                         .Down(down);
}

private LeaderboardEntry CreateResultRow(ActivitySummaryEventLeaderboardEntryViewModel entry, Func<string, Task> addFriendAction)
{
    var item = (VisualElement) entryItem.CloneTree();
    item.AddToClassList(ResultItemUssClassName);

    // flexShrink 0 stops rows being squeezed when the list is shorter than its content.
    item.style.flexShrink = 0;
    item.style.marginTop  = ItemTopMargin;

    return new LeaderboardEntry(item, entry, addFriendAction);
}
}
}
