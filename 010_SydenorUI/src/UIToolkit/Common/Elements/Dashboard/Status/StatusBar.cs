using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status
{
/// <summary>
/// Shows the status widgets in "Line" and keeps compact copies of five of them in "Pool". Each
/// layout pass swaps full and compact versions, and resizes separators, to fit the line's width.
/// </summary>
public class StatusBar : UitkTemplateScript
{
    private const float SeparatorWidth = 66;
    private const float SeparatorCompactWidth = 16;
    private const float ExpandThreshold = 32;
    private const float ShrinkThreshold = -8;
    private readonly VisualElement line;
    private readonly VisualElement pool;
    private readonly StatusBarEquipment equipment;
    private readonly StatusBarTrainingScore trainingScore;
    private readonly StatusBarCareer career;
    private readonly StatusBarCoins coins;
    private readonly StatusBarNotifications notifications;
    private readonly StatusBarCalendar calendar;
    private readonly StatusBarChat chat;
    private readonly StatusBarFriends friends;
    private readonly StatusBarDevices devices;
    private readonly StatusBarSubscription subscription;
    private readonly StatusBarDevices devicesCompact;
    private readonly StatusBarCoins coinsCompact;
    private readonly StatusBarCareer careerCompact;
    private readonly StatusBarEquipment equipmentCompact;
    private readonly StatusBarTrainingScore trainingScoreCompact;
    private readonly List<IStatusBarItem> items;
    private readonly List<VisualElement> separators;
    private bool updateNeeded;
    /// <summary>
    /// Order matters: Shrink walks this list front to back and Expand walks it back to front. So
    /// training score is compacted first and expanded last, and devices the reverse.
    /// </summary>
    private List<(Func<float> getWidthDelta, Func<bool> isExpanded, Action<bool> action)> expansions;

    public StatusBar(VisualElement root)
        : base(root)
    {
        line = root.AssertQ("Line");
        pool = root.AssertQ("Pool");
        equipment = new StatusBarEquipment(line.AssertQ("Equipment"));
        trainingScore = new StatusBarTrainingScore(line.AssertQ("TrainingScore"));
        career = new StatusBarCareer(line.AssertQ("Career"));
        coins = new StatusBarCoins(line.AssertQ("Coins"));
        notifications = new StatusBarNotifications(line.AssertQ("Notifications"));
        calendar = new StatusBarCalendar(line.AssertQ("Calendar"));
        chat = new StatusBarChat(line.AssertQ("Chat"));
        friends = new StatusBarFriends(line.AssertQ("Friends"));
        devices = new StatusBarDevices(line.AssertQ("Devices"));
        subscription = new StatusBarSubscription(line.AssertQ("Subscription"));

        devicesCompact = new StatusBarDevices(pool.AssertQ("Devices"));
        devicesCompact.EnableNavigation(false);

        coinsCompact = new StatusBarCoins(pool.AssertQ("Coins"));
        coinsCompact.EnableNavigation(false);

        careerCompact = new StatusBarCareer(pool.AssertQ("Career"));
        careerCompact.EnableNavigation(false);

        equipmentCompact = new StatusBarEquipment(pool.AssertQ("Equipment"));
        equipmentCompact.EnableNavigation(false);

        trainingScoreCompact = new StatusBarTrainingScore(pool.AssertQ("TrainingScore"));
        trainingScoreCompact.EnableNavigation(false);

        items = new List<IStatusBarItem>
        {
            equipment, trainingScore, career, coins, notifications,
            calendar, chat, friends, devices, subscription, devicesCompact,
            coinsCompact, careerCompact, equipmentCompact, trainingScoreCompact
        };

        separators = root.Query(null, "separator").ToList();

        expansions = new List<(Func<float> getWidthDelta, Func<bool> isExpanded, Action<bool> action)>
        {
	        (() => WidgetDelta(trainingScore, trainingScoreCompact),
		        () => IsExpanded(trainingScore),
		        expand => SwapWidget(expand, trainingScore, trainingScoreCompact)),
	        (() => WidgetDelta(career, careerCompact),
		        () => IsExpanded(career),
		        expand => SwapWidget(expand, career, careerCompact)),
	        (() => WidgetDelta(coins, coinsCompact),
		        () => IsExpanded(coins),
		        expand => SwapWidget(expand, coins, coinsCompact)),
	        (() => WidgetDelta(equipment, equipmentCompact),
		        () => IsExpanded(equipment),
		        expand => SwapWidget(expand, equipment, equipmentCompact)),
	        (SeparatorsDelta, AreSeparatorsExpanded, ExpandSeparators),
	        (() => WidgetDelta(devices, devicesCompact),
		        () => IsExpanded(devices),
		        expand => SwapWidget(expand, devices, devicesCompact))
        };

        // Any size change of the bar or an item only sets a flag. Update runs one layout pass per
        // frame at most.
        root.RegisterCallback<GeometryChangedEvent>(_ => updateNeeded = true);
        items.ForEach(item => item.Root.RegisterCallback<GeometryChangedEvent>(_ => updateNeeded = true));
        // The first geometry event runs a pass at once, so the bar is sized before the first
        // frame's Update.
        root.RegisterCallbackOnce<GeometryChangedEvent>(_ => UpdateResponsiveContent());

        root.style.opacity = 0.001f; //for avoiding flickering. Because we resize it at first tick.

        var dc = UIController.Instance.StatusBarDataContext.GetReadyData();
        // UpdateData ignores the section argument, so any value refreshes every item.
        UpdateData(dc, (StatusBarContext.DataSection)(-1));
    }

    protected override void Update()
    {
	    if (!updateNeeded)
	    {
		    return;
	    }

	    UpdateResponsiveContent();
	    updateNeeded = false;
    }

    protected override void OnAttach(AttachToPanelEvent a)
    {
        base.OnAttach(a);
        UIController.Instance.StatusBarDataContext.DataUpdated += UpdateData;
        var dc = UIController.Instance.StatusBarDataContext.GetReadyData();
        UpdateData(dc, (StatusBarContext.DataSection)(-1));
    }

    protected override void OnDetach(DetachFromPanelEvent a)
    {
        // The context is checked because detaching can happen while it is already gone.
        if (UIController.Instance.StatusBarDataContext != null)
        {
            UIController.Instance.StatusBarDataContext.DataUpdated -= UpdateData;
        }
        base.OnDetach(a);
    }

    private void UpdateData(StatusBarContext dataContext, StatusBarContext.DataSection updatedSections)
    {
        if (dataContext == null || line == null)
        {
            return;
        }

        items.ForEach(x => x.Set(dataContext));

        // Undoes the near-zero opacity set in the constructor once real data has been applied.
        Root.style.opacity = 1;
    }

    private void ExpandSeparators(bool expand)
    {
	    foreach (var separator in separators)
	    {
		    separator.EnableInClassList("compact", !expand);
	    }
    }

    private float SeparatorsDelta()
    {
	    // 50 is SeparatorWidth minus SeparatorCompactWidth (66 - 16). Three visible separators
	    // give 150.
	    return separators.Count(x => x.GetDisplay()) * 50;
    }

    private bool AreSeparatorsExpanded()
    {
	    // Requires at least one separator: First throws on an empty list, and every layout pass
	    // calls this.
	    return !separators.First().ClassListContains("compact");
    }

    private float WidgetDelta(
	    UitkTemplateScript full,
	    UitkTemplateScript compact)
    {
	    return full.Root.layout.width - compact.Root.layout.width;
    }

    private bool IsExpanded(UitkTemplateScript full)
    {
	    // A widget counts as expanded when its full version sits in the line rather than in the
	    // pool.
	    return full.Root.parent == line;
    }

    private void SwapWidget(bool expand, StatusBarSwappableItem full, StatusBarSwappableItem compact)
    {
	    if (expand)
	    {
		    if (compact.Root.parent != line)
		    {
			    throw new InvalidOperationException("Compact element is not in the line, cannot expand.");
		    }

		    // The index is read before anything moves, so the full widget takes the compact one's
		    // slot. Adding the compact one to the pool then moves it out of the line.
		    var compactIndex = line.ChildrenList().IndexOf(compact.Root);
		    line.Insert(compactIndex, full.Root);
		    pool.Add(compact.Root);
		    full.EnableNavigation(true);
		    compact.EnableNavigation(false);
	    }
	    else
	    {
		    if (full.Root.parent != line)
		    {
			    throw new InvalidOperationException("Full element is not in the line, cannot shrink.");
		    }

		    var fullIndex = line.ChildrenList().IndexOf(full.Root);
		    line.Insert(fullIndex, compact.Root);
		    pool.Add(full.Root);
		    full.EnableNavigation(false);
		    compact.EnableNavigation(true);
	    }
    }

    /// <summary>
    /// Does nothing until the root has a layout, because all widths would read as zero.
    /// </summary>
    private void UpdateResponsiveContent()
    {
	    if (!Root.IsLayouted())
	    {
		    return;
	    }

	    var maxWidth = line.contentRect.width;
	    // Example: 4 visible expanded separators take 264; compact ones take 64.
	    var separatorWidth = separators.Count(x => x.GetDisplay()) * (AreSeparatorsExpanded() ? SeparatorWidth : SeparatorCompactWidth);
	    var lineWidth = items
		    .Where(x => x.Root.parent == line)
		    .Sum(x => x.Root.layout.width);
	    var usedWidth = separatorWidth + lineWidth;
	    var freeSpace = maxWidth - usedWidth;
	    // Free space from -8 to 32 inclusive changes nothing. This gap keeps the bar from swapping
	    // back and forth on every pass.
	    if (freeSpace > ExpandThreshold)
	    {
		    Expand(freeSpace);
	    }
	    else if (freeSpace < ShrinkThreshold)
	    {
		    Shrink(freeSpace);
	    }

	    UpdateFirstSeparator();
    }

    private void Expand(float margin)
    {
	    var expand = margin;
	    // Stops at the first widget that does not fit instead of trying later ones. Example:
	    // margin 100, delta 60 expands (100 > 92), leaving 40. A next delta of 20 stops (40 <=
	    // 52).
	    foreach (var item in expansions.AsEnumerable().Reverse())
	    {
		    var (getWidthDelta, isExpanded, action) = item;
		    if (isExpanded())
		    {
			    continue;
		    }

		    var delta = getWidthDelta();
		    // The ExpandThreshold margin keeps spare space after expanding, so the next pass does
		    // not shrink straight back.
		    if (expand <= delta + ExpandThreshold)
		    {
			    return;
		    }

		    action(true);
		    expand -= delta;
	    }
    }

    /// <summary>
    /// The margin is negative here. Each swap adds its delta back. Example: -70 plus a delta of 50
    /// gives -20, still below -8, so the next widget is compacted too.
    /// </summary>
    private void Shrink(float margin)
    {
	    var shrink = margin;
	    foreach (var item in expansions)
	    {
		    var (getWidthDelta, isExpanded, action) = item;
		    if (!isExpanded())
		    {
			    continue;
		    }

		    var delta = getWidthDelta();
		    // The margin is below ShrinkThreshold on entry, so the first expanded widget is always
		    // compacted.
		    if (shrink >= ShrinkThreshold)
		    {
			    return;
		    }

		    action(false);
		    shrink += delta;
	    }
    }

    private void UpdateFirstSeparator()
    {
	    var first = separators.FirstOrDefault();
	    if (first == null)
	    {
		    return;
	    }
	    // Hides the leading separator when the first element in the line has no width.
	    first.SetVisible(line[0].resolvedStyle.width > 0);
    }
    
    public void NestedNavigation(
	    INavigationSetup navigation,
	    UitkNavigation.NavTarget up = default,
	    UitkNavigation.NavTarget down = default,
	    UitkNavigation.NavTarget left = default,
	    UitkNavigation.NavTarget right = default)
    {
	    // Applied to compact copies in the pool too. Left and right are resolved within the line.
	    foreach (var item in items)
	    {
		    item.NavigableElement.Navigation(navigation)
			    .Down(down)
			    .Left(line, left)
			    .Right(line, right);
	    }
    }
}
}
