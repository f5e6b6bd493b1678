/*
 * Shows a horizontal strip of achievement tiles that scrolls left while it reveals the tiles in
 * turn. Set rebuilds the strip in this order: an optional morphed record kept in place, the other
 * personal records, segment trophies, then achievements. ShowForMorphAsync shows the stage at once
 * and hands back the first tile so a caller can morph into it. PlayAfterMorphAsync then reveals
 * the hidden tiles, holds and hides. Geometry callbacks switch the scrolling class on whenever the
 * list is wider than the viewport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated;

public class ProgressReportAnimatedAchievementsStage : ProgressReportAnimatedStageWidget
{

    private const string ScrollingClass = "progress-report-animated__achievements--scrolling";

    private const float ScrollPxPerSecond = 540;
    /// <summary>
    /// 540 px/s is 0.54 px per millisecond, the unit used by the roll timing.
    /// </summary>
    private const float ScrollPxPerMs = ScrollPxPerSecond / 1000;
    /// <summary>
    /// Pause between tiles that are revealed without scrolling, and the pause after the last
    /// reveal.
    /// </summary>
    private const int OnScreenItemDelayMs = 500;
    private const int ItemRevealMs = 500;
    /// <summary>
    /// Slack for fractional layout values when checking whether a tile's right edge fits the
    /// viewport.
    /// </summary>
    private const float InViewTolerancePx = 0.5f;

    private readonly VisualElement viewport;
    private readonly VisualElement itemList;
    private readonly VisualTreeAsset itemAsset;
    private readonly List<ProgressReportAnimatedAchievementItem> items = [];

    /// <summary>
    /// How far the list must move left for its right edge to meet the viewport's, for example 1500
    /// px list in a 1000 px viewport gives 500; it is 0 when the list fits.
    /// </summary>
    private float ScrollDistance => Mathf.Max(0, itemList.layout.width - viewport.contentRect.width);

    public ProgressReportAnimatedAchievementsStage(VisualElement root) : base(root)
    {
        viewport = root.AssertQ("Viewport");
        itemList = viewport.AssertQ("Items");
        // The first child in the UXML serves as the tile template and is then removed.
        itemAsset = itemList[0].GetTemplate();

        itemList.Clear();

        // A size change in either element can change whether the list overflows, so both trigger
        // the check.
        viewport.RegisterCallback<GeometryChangedEvent>(_ => UpdateScrolling());
        itemList.RegisterCallback<GeometryChangedEvent>(_ => UpdateScrolling());
    }

    public void Set(ProgressReportAchievementsViewModel achievements, PersonalRecordItem morphedRecord = null)
    {
        itemList.Clear();
        items.Clear();
        // Clears the scroll offset left over from an earlier roll.
        itemList.style.translate = StyleKeyword.Null;

        if (morphedRecord != null)
        {
            var item = AddItem();
            item.Set(morphedRecord);
            item.KeepInPlace();
        }

        if (achievements.HasPersonalRecords)
        {
            // The morphed record is excluded by reference so it is not listed twice.
            foreach (var record in achievements.PersonalRecords.Where(x => x != morphedRecord))
            {
                AddItem().Set(record);
            }
        }

        foreach (var trophy in achievements.SegmentTrophies)
        {
            AddItem().Set(trophy);
        }

        if (achievements.HasAchievements)
        {
            foreach (var achievement in achievements.Achievements)
            {
                AddItem().Set(achievement);
            }
        }
    }

    public async Task<ProgressReportAnimatedAchievementItem> ShowForMorphAsync(CancellationToken token)
    {
        await ShowAtOnceAsync(token);
        UpdateScrolling();
        await Delay(0, token);

        // items[0] is the morphed record whenever one was passed to Set; the list must not be
        // empty.
        return items[0];
    }

    public async Task PlayAfterMorphAsync(CancellationToken token)
    {
        await PlayProgressAsync(token);
        await HoldAsync(token);
        await HideAsync(token);
    }

    protected override async Task PlayProgressAsync(CancellationToken token)
    {
        // Tiles already revealed, such as one shown during the morph, are not queued again.
        var pending = new Queue<ProgressReportAnimatedAchievementItem>(items.Where(x => !x.IsRevealed));
        var intervalMs = GetItemIntervalMs();

        var distance = ScrollDistance;

        // Rolling happens only when the list overflows and has at least two tiles; otherwise all
        // tiles are revealed in place.
        if (distance > 0 && items.Count > 1)
        {
            await RollAsync(pending, distance, intervalMs, token);
        }

        // Tiles still pending after the roll are shown one every 500 ms, with no wait after the
        // last one here.
        while (pending.Count > 0)
        {
            pending.Dequeue().Reveal();

            if (pending.Count > 0)
            {
                await Delay(OnScreenItemDelayMs, token);
            }
        }

        await Delay(OnScreenItemDelayMs, token);
    }

    /// <summary>
    /// Time the scroll needs to cover one tile pitch: with 4 tiles, first at x 0 and last at x 900,
    /// pitch is 300 px and 300 / 540 s gives 556 ms; fewer than two tiles give 0.
    /// </summary>
    private int GetItemIntervalMs()
    {
        if (items.Count < 2) return 0;

        var itemPeriodPx = items[items.Count - 1].Root.layout.x - items[0].Root.layout.x;

        return Mathf.RoundToInt(itemPeriodPx / (items.Count - 1) / ScrollPxPerSecond * 1000);
    }

    /// <summary>
    /// Plans a reveal time for each pending tile, then runs one tween that moves the list and
    /// reveals tiles in queue order. A tile is revealed once its time has come and it sits inside
    /// the viewport.
    /// </summary>
    private Task RollAsync(Queue<ProgressReportAnimatedAchievementItem> pending, float distance, int intervalMs, CancellationToken token)
    {
        var turnsMs = new List<float>();
        var rollStartMs = float.MaxValue;
        var turnMs = 0f;

        foreach (var item in pending)
        {
            // Pixels the list must scroll before this tile's right edge reaches the viewport's
            // right edge; zero or less means it is already visible.
            var inViewAt = item.Root.layout.xMax - viewport.contentRect.width;

            if (turnsMs.Count > 0)
            {
                // The first tile's turn is at 0 ms; later turns are spaced by the scroll interval
                // for off-screen tiles and by 500 ms for visible ones.
                turnMs += inViewAt > 0 ? intervalMs : OnScreenItemDelayMs;
            }

            turnsMs.Add(turnMs);

            if (inViewAt > 0)
            {
                // Latest scroll start that still brings the tile into view by its turn: turn 1000
                // ms with inViewAt 270 px gives 1000 - 270 / 0.54 = 500 ms. The minimum over tiles
                // keeps every tile on time.
                rollStartMs = Mathf.Min(rollStartMs, turnMs - inViewAt / ScrollPxPerMs);
            }
        }

        // With no off-screen tile the roll starts at once, and negative starts are clamped to 0.
        rollStartMs = rollStartMs == float.MaxValue ? 0 : Mathf.Max(0, rollStartMs);

        // Lasts until the scroll is done or the last turn is reached, whichever is later: start
        // 500 ms and distance 540 px give 1500 ms.
        var durationMs = Mathf.CeilToInt(Mathf.Max(rollStartMs + distance / ScrollPxPerMs, turnMs));
        var next = 0;

        return Tween(durationMs, t =>
        {
            var elapsedMs = durationMs * t;
            // The offset grows at 0.54 px/ms from rollStartMs and stops at the full distance.
            var offset = Mathf.Clamp((elapsedMs - rollStartMs) * ScrollPxPerMs, 0, distance);

            itemList.style.translate = new Translate(-offset, 0);

            // At most one tile is revealed per tween step; any left when the tween ends are
            // revealed by the loop in PlayProgressAsync.
            if (pending.Count > 0 && elapsedMs >= turnsMs[next] && IsInView(pending.Peek(), offset))
            {
                pending.Dequeue().Reveal();
                next++;
            }
        }, token);
    }

    private void UpdateScrolling()
    {
        // ScrollDistance reads layout sizes, so the check waits until both elements have been laid
        // out.
        if (!itemList.IsLayouted() || !viewport.IsLayouted()) return;

        itemList.EnableInClassList(ScrollingClass, ScrollDistance > 0);
    }

    private bool IsInView(ProgressReportAnimatedAchievementItem item, float offset)
    {
        // Compares the tile's right edge after the list shift with the viewport width.
        return item.Root.layout.xMax - offset <= viewport.contentRect.width + InViewTolerancePx;
    }

    private ProgressReportAnimatedAchievementItem AddItem()
    {
        // Every tile after the first gets the spaced class.
        var item = new ProgressReportAnimatedAchievementItem(itemAsset.CloneTree(), items.Count > 0);
        itemList.Add(item.Root);
        items.Add(item);

        return item;
    }
}
