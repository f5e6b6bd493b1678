using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Common;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using ContentProvider_IAddressable = Sydenor.Backend.ContentProvider.IAddressable;
using ContentProvider_IScreenAddress = Sydenor.Backend.ContentProvider.IScreenAddress;
using UitkNavigation = Sydenor.UI.UIToolkit.Common.Navigation.UitkNavigation;
using UitkNavigationExtensions = Sydenor.UI.UIToolkit.Common.Navigation.UitkNavigationExtensions;

namespace Sydenor.UI.UIToolkit.Social;
using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;

/// <summary>
/// Lists a club's or community's members in two grids, loading more pages as the user scrolls.
/// Online and offline status is shown only when the group is the user's own club.
/// </summary>
public class GroupMembersScreen : UitkScreen, IScaling<DashboardScaling>, IAddressableScreen
{
    private const int InitialPageSize = 40;
    private const int PageSize = 20;
    private const float LoadMoreThreshold = 0.65f;
    private string groupId;
    private CancellationTokenSource cts;
    private ContentMenu contentMenu;
    private StatusBar statusBar;
    private VisualElement error;
    private Button tryAgainButton;
    private VisualElement loading;
    private VisualElement content;
    private Label title;
    private VisualElement onlineItems;
    private VisualElement offlineItems;
    private VisualTreeAsset memberItemAsset;
    private Label onlineLabel;
    private Label offlineLabel;
    private ScrollView scrollView;
    private SocialManager socialManager;
    private GroupMembersController controller;
    private bool showStatus;
    private bool canLoadMore;
    private int fetchedOffset;
    private bool isLoadingMore;
    private GroupType groupType;

    protected override void Awake()
    {
        base.Awake();
        socialManager = Caliburn.Micro.IoC.Get<SocialManager>();
        controller = new GroupMembersController();
    }

    public void SetAddress(ContentProvider_IScreenAddress address)
    {
        Address = address;
        ScreenAnalytics = new(address);
        if (address is not GroupMembersScreenAddress)
        {
            Log.Error($"Invalid address {address} for {nameof(GroupMembersScreen)}");
            Close();
            return;
        }

        groupId = ((GroupMembersScreenAddress) address).GroupId;
        groupType = ((GroupMembersScreenAddress) address).GroupType;

        ResetCts();
        SafeAsyncCallExtension.AsyncCall(LoadContent(cts.Token, false));
    }

    protected override void LoadViews()
    {
        base.LoadViews();

        contentMenu = new ContentMenu(root.AssertQ<VisualElement>("ContentMenu"), Close);
        statusBar = new StatusBar(root.AssertQ<VisualElement>("StatusBar"));
        error = root.AssertQ<VisualElement>(className: "dynamic-error-view");
        tryAgainButton = error.AssertQ<Button>();
        loading = root.AssertQ<VisualElement>(className: "dynamic-loading");
        content = root.AssertQ<VisualElement>(className: "dynamic-content");
        title = root.AssertQ<Label>(name: "Title");
        scrollView = root.AssertQ<ScrollView>(name: "ContentScrollView");
        scrollView.verticalScroller.valueChanged += _ => OnScroll();

        onlineItems = root.AssertQ<VisualElement>("OnlineGrid");
        // The first child in the grid serves as the tile template and is removed right afterwards.
        // LoadViews must therefore run before any tiles are added.
        memberItemAsset = onlineItems[0].GetTemplate();
        onlineItems.Clear();
        offlineItems = root.AssertQ<VisualElement>("OfflineGrid");
        onlineLabel = root.AssertQ<Label>("OnlineTitle");
        offlineLabel = root.AssertQ<Label>("OfflineTitle");

        new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), scrollView);

        tryAgainButton.Clicked(
            () =>
            {
                ResetCts();
                SafeAsyncCallExtension.AsyncCall(LoadContent(cts.Token, false));
            }
        );

        ShowLoading();
    }

    private async Task LoadContent(CancellationToken ct, bool reload)
    {
        // A full load starts paging from zero. This discards whatever state a page load left
        // behind.
        isLoadingMore = false;
        fetchedOffset = 0;
        canLoadMore = false;

        // A reload keeps the current content on screen instead of switching to the loading view,
        // and failures leave it in place too.
        if (!reload)
        {
            ShowLoading();
        }

        try
        {
            // Fetching runs off the main thread. UI elements are touched only after returning with
            // MainThreadAsync.
            await Awaitable.BackgroundThreadAsync();

            var clubData = await socialManager.GetUserClubAsync(ct);
            // Must be set before GetGroupMembers runs, because that call reads showStatus to
            // decide whether to fetch statuses.
            showStatus = clubData is not null && clubData.Id == groupId;

            var groupMembersData = await GetGroupMembers(InitialPageSize, 0, ct);

            await Awaitable.MainThreadAsync();

            // A newer load or Close may have cancelled this one while it was in flight. Its
            // results are dropped so they don't overwrite the current screen.
            if (ct.IsCancellationRequested) return;

            OnLoaded(groupMembersData, reload);
        }
        catch (OperationCanceledException) { }
        catch (Exception exception)
        {
            Log.Error(exception, "Failed to load group members data for group {GroupId}", groupId);

            await Awaitable.MainThreadAsync();

            if (!reload)
            {
                ShowError();
            }
        }
    }

    private void OnLoaded(List<GroupMemberData> data, bool reload)
    {
        isLoadingMore = false;

        // An empty member list is treated the same as a failed load.
        if (data is null || data.Count == 0)
        {
            if (!reload)
            {
                ShowError();
            }

            Log.Warn("Failed to load group members data.");
            return;
        }

        title.text = groupType == GroupType.Club
            ? I18n.Get("SocialClubMembersTitle").ToUpper()
            : I18n.Get("SocialCommunityMembersTitle").ToUpper();
        onlineLabel.SetDisplay(showStatus);
        offlineLabel.SetDisplay(showStatus);

        // Both grids are emptied because a reload replaces everything shown. Later pages are
        // appended by DisplayMembers without clearing.
        onlineItems.Clear();
        offlineItems.Clear();
        DisplayMembers(data);

        ShowContent();
    }

    private async Task RenderNextPage(CancellationToken ct)
    {
        // Both flags are set before the first await, so scroll events during the fetch cannot
        // start a second request for the same offset.
        isLoadingMore = true;
        canLoadMore = false;

        try
        {
            await Awaitable.BackgroundThreadAsync();

            var newData = await GetGroupMembers(PageSize, fetchedOffset, ct);

            await Awaitable.MainThreadAsync();

            // Stops a cancelled page load from appending tiles to a screen that has been reloaded
            // or closed.
            if (ct.IsCancellationRequested) return;

            if (newData is not null)
            {
                DisplayMembers(newData);

                // New tiles must be registered for controller and keyboard navigation.
                ReScan();
            }
        }
        catch (OperationCanceledException)
        {
            // ignore
        }
        catch (Exception exception)
        {
            Log.Error(exception, "Failed to load more group members for group {GroupId}", groupId);
            // Re-enabled only on failure, so the next scroll retries the same offset.
            canLoadMore = true;
        }
        finally
        {
            isLoadingMore = false;
        }
    }

    private async Task<List<GroupMemberData>> GetGroupMembers(int limit, int offset, CancellationToken ct)
    {
        var users = await controller.GetGroupUsersAsync(groupId, limit, offset, ct);

        // Outside the user's own club no status is fetched. Every member is marked Offline, so all
        // tiles land in the offline grid while its label stays hidden.
        var statuses = showStatus
            ? await controller.GetUsersStatusAsync(users, ct)
            : users?.Select(m => (m, UserOnlineState.Offline)).ToList();

        var membersData = await controller.GetMembersDataAsync(statuses, ct);

        if (membersData is not null)
        {
            // The offset advances by the raw user count, not the member data count. With an
            // initial 40 users returned, the offset becomes 40 and more pages can load. A later
            // page of 12 users makes it 52 and stops paging.
            fetchedOffset += users?.Count ?? 0;
            // Only a full page means more may exist. A short or empty page ends paging.
            canLoadMore = (users?.Count ?? 0) == limit;
        }

        return membersData;
    }

    private void DisplayMembers(List<GroupMemberData> data)
    {
        foreach (var memberData in data)
        {
            var tileElement = new GroupMemberTile(memberItemAsset.CloneTree(), memberData);

            tileElement.SetGridMargins();
            tileElement.Root.focusable = true;

            var status = memberData.Status;

            // Unknown status is grouped with offline, so only known online states go into the
            // online grid.
            if (status is UserOnlineState.Unknown or UserOnlineState.Offline)
            {
                offlineItems.Add(tileElement.Root);
            }
            else
            {
                onlineItems.Add(tileElement.Root);
            }
        }
    }

    private void OnScroll()
    {
        if (!canLoadMore || isLoadingMore)
        {
            return;
        }

        var scroller = scrollView.verticalScroller;

        // The range is zero when all content fits without scrolling. This also avoids dividing by
        // zero.
        if (scroller.highValue <= 0f)
        {
            return;
        }

        // Loads the next page once the scroll reaches 65% of its range. For example, with
        // highValue 1000 a value of 650 or more triggers it.
        if (scroller.value / scroller.highValue >= LoadMoreThreshold)
        {
            SafeAsyncCallExtension.AsyncCall(RenderNextPage(cts.Token));
        }
    }

    private void ShowError()
    {
        content.SetDisplay(false);
        error.SetDisplay(true);
        loading.SetDisplay(false);

        ReScan();
    }

    private void ShowLoading()
    {
        content.SetDisplay(false);
        error.SetDisplay(false);
        loading.SetDisplay(true);

        ReScan();
    }

    private void ShowContent()
    {
        content.SetDisplay(true);
        error.SetDisplay(false);
        loading.SetDisplay(false);

        ReScan();
    }

    protected override void SetUpNavigation(INavigationSetup navigation)
    {
        // Navigation is built from whichever view is currently displayed. Each Show method calls
        // ReScan so this runs again after a switch.
        if (loading.GetDisplay())
        {
            statusBar.NestedNavigation(navigation, default, default, contentMenu, default);
            contentMenu.NestedNavigation(navigation, default, default, default, statusBar);
            
            navigation.Default = contentMenu;
        }
        else if (error.GetDisplay())
        {
            statusBar.NestedNavigation(navigation, default, tryAgainButton, contentMenu, default);
            contentMenu.NestedNavigation(navigation, default, default, default, statusBar.Or(tryAgainButton));
            tryAgainButton
                .Navigation(navigation)
                .Up(statusBar)
                .Left(contentMenu);

            navigation.Default = tryAgainButton;
        }
        else
        {
            // Online cells come before offline cells, so directional navigation follows the order
            // in which the grids appear.
            var cells = onlineItems.Children().ToList();
            var otherCells = offlineItems.Children().ToList();
            var allCells = new List<VisualElement>(cells.Count + otherCells.Count);
            allCells.AddRange(cells);
            allCells.AddRange(otherCells);

            statusBar.NestedNavigation(navigation, default, content, contentMenu, default);
            contentMenu.NestedNavigation(navigation, default, default, default, statusBar.Or(content));

            foreach (var contentCell in allCells)
            {
                contentCell.Navigation(navigation)
                    .Left(allCells, contentMenu)
                    .Right(allCells)
                    .Up(allCells, statusBar)
                    .Down(allCells);
            }

            // Both grids can be empty, and then no cell default is set.
            if (allCells.Count > 0)
            {
                navigation.Default = allCells[0];
            }
        }
    }

    private void ResetCts()
    {
        // Cancelling the previous source stops any load still running for earlier content from
        // completing onto this screen.
        cts?.Cancel();
        cts?.Dispose();
        cts = new();
    }

    public override void Close()
    {
        // Cancels pending loads so none of them touch the views after the screen closes.
        cts?.Cancel();
        cts?.Dispose();
        base.Close();
    }

    public override void OnEscape()
    {
        Close();
    }

    void IAddressableScreen.RequestContainerUpdate()
    {
        ((ContentProvider_IAddressable) Address).WithCacheOmit(true);
        
        ResetCts();
        // Passing true as reload refreshes quietly, with no loading or error view.
        SafeAsyncCallExtension.AsyncCall(LoadContent(cts.Token, true));
    }

    public ContentProvider_IScreenAddress Address { get; private set; }
}
