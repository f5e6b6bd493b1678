/*
 * Shows an overlay listing the notification center in pages of 48 from INotificationManager,
 * switching between loading, error, empty and content views. LoadViews takes the first ItemList
 * child as the item template, empties the list and starts Load. Load and LoadMore fetch on a
 * background thread and return to the main thread before touching the UI. Scrolling near the
 * bottom calls LoadMore, which uses the count already fetched as the next offset, and ShowContent
 * builds elements only for entries not yet shown. Items report seen ids into a set that Close
 * sends to the manager, and every request passes the same opening timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Notification;
using Sydenor.Backend.Notification.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using Caliburn.Micro;

namespace Sydenor.UI.UIToolkit.Notifications;
using Notification = Sydenor.Backend.Notification.Model.Notification;

public class NotificationScreen : UitkScreen, IAddressableScreen, IScaling<DashboardScaling>
{
    private INotificationManager notificationManager = null!;

    private SydenorUrlProvider urlProvider = null!;

    private DeepLinkProcessor deepLinkProcessor = null!;

    /// <summary>
    /// A set, so an id reported more than once is sent only once.
    /// </summary>
    private readonly HashSet<string> seenNotifications = [];

    private VisualElement backdrop = null!;
    private Button closeButton = null!;
    private VisualElement emptyView = null!;
    private VisualElement errorView = null!;
    private VisualElement loadingView = null!;
    private ScrollView scrollView = null!;
    private VisualElement itemList = null!;
    private VisualTreeAsset itemTemplate = null!;

    /// <summary>
    /// Null until the first successful Load. Holds every fetched entry, including those with no
    /// content to show, so its Count matches the server-side offset for the next page.
    /// </summary>
    private List<Notification>? notifications;
    /// <summary>
    /// Cleared before each request and set again only when a full page came back. This also stops
    /// scroll events from starting overlapping LoadMore calls.
    /// </summary>
    private bool canLoadMore;
    
    private DateTime notificationCenterOpenedAt;
    
    public override string AnalyticName => "notifications";

    protected override bool ApplySafeRightOffset => true;

    public IScreenAddress? Address { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        IsOverlayScreen = true;
        
        notificationManager = IoC.Get<INotificationManager>();
        deepLinkProcessor = IoC.Get<DeepLinkProcessor>();
        urlProvider = IoC.Get<SydenorUrlProvider>();
        // Taken once so the first page and every later page use the same timestamp.
        notificationCenterOpenedAt = DateTime.UtcNow;
    }

    public override void OnEscape()
    {
        Close();
    }

    public override void Close()
    {
        // The backdrop, close button and escape all go through Close, so each of them sends the
        // seen ids.
        UpdateSeenNotifications();

        base.Close();
    }
    
    public void SetAddress(IScreenAddress address)
    {
        Address = address;
        BaseController.SetScreenAddress(address);
    }

    protected override void LoadViews()
    {
        base.LoadViews();

        backdrop = root.AssertQ("Backdrop");
        backdrop.Clicked(Close);
        
        closeButton = root.AssertQ<Button>("CloseButton");
        closeButton.Clicked(Close);
        
        emptyView = root.AssertQ("EmptyView");
        errorView = root.AssertQ("ErrorView");
        errorView.AssertQ<Button>("TryAgainButton").Clicked(() => Load().AsyncCall());
        loadingView = root.AssertQ("LoadingView");

        scrollView = root.AssertQ<ScrollView>();
        scrollView.verticalScroller.valueChanged += _ => OnScroll();
        
        itemList = root.AssertQ("ItemList");
        // The first child in the markup is only a template; clearing the list removes it so only
        // real items remain.
        itemTemplate = itemList[0].GetTemplate();
        itemList.Clear();
        
        Load().AsyncCall();
    }

    private void ShowLoading()
    {
        scrollView.SetDisplay(false);
        emptyView.SetDisplay(false);
        errorView.SetDisplay(false);
        loadingView.SetDisplay(true);
    }
    
    private void ShowError()
    {
        scrollView.SetDisplay(false);
        emptyView.SetDisplay(false);
        loadingView.SetDisplay(false);
        errorView.SetDisplay(true);
    }
    
    private void ShowContent()
    {
        loadingView.SetDisplay(false);
        errorView.SetDisplay(false);

        // If nothing fetched has content for the center, the empty view is shown, even when
        // notifications were returned.
        var notificationsWithContent = notifications!.Where(x => x.HasContentToNotificationCenter).ToList();
        if (notificationsWithContent.Count == 0)
        {
            emptyView.SetDisplay(true);
            scrollView.SetDisplay(false);
            return;
        }

        emptyView.SetDisplay(false);
        scrollView.SetDisplay(true);

        // Existing children match the first entries of the filtered list. For example, with 10
        // items shown and a new page adding 40 entries with content, the filtered list has 50, 10
        // are skipped and 40 items are built.
        var skip = itemList.childCount;
        var newItems = notificationsWithContent.Skip(skip);
        foreach (var notification in newItems)
        {
            itemList.Add(new NotificationItem(
                    itemTemplate.CloneTree(),
                    notification,
                    OnMessageSeen,
                    notificationManager,
                    urlProvider,
                    deepLinkProcessor)
                .Root);
        }

        ReScan();
    }

    private void OnMessageSeen(string id)
    {
        seenNotifications.Add(id);
    }

    private async Task Load()
    {
        ShowLoading();
        canLoadMore = false;
        try
        {
            // The request runs off the main thread, and UI elements are touched only after
            // MainThreadAsync.
            await Awaitable.BackgroundThreadAsync();
            var result = await notificationManager.GetNotificationCenterAsync(
                notificationCenterOpenedAt,
                new RequestPagination
                {
                    Offset = 0,
                    Limit = 48
                });

            await Awaitable.MainThreadAsync();
            // A root with no panel means the screen was taken down during the request, so the
            // result is dropped.
            if (root.panel == null) return;

            // A null result is treated as a failure and goes through the catch to the error view.
            notifications = result ?? throw new Exception("GetNotificationCenterAsync returned null");
            // A page shorter than 48 means there are no more pages.
            canLoadMore = result.Count == 48;
            ShowContent();
        }
        catch (OperationCanceledException)
        {
            // Ignore
        }
        catch (Exception e)
        {
            Log.Warn(e, "Failed to load notifications");
            await Awaitable.MainThreadAsync();
            if (root.panel == null) return;
            ShowError();
        }
    }
    
    private async Task LoadMore()
    {
        // Returns early while a page is in flight, after a short last page, or before the first
        // load succeeds.
        if (!canLoadMore || notifications == null) return;
        canLoadMore = false;
        try
        {
            await Awaitable.BackgroundThreadAsync();
            var result = await notificationManager.GetNotificationCenterAsync(
                notificationCenterOpenedAt,
                new RequestPagination
                {
                    Offset = notifications.Count,
                    Limit = 48
                });

            await Awaitable.MainThreadAsync();
            if (root.panel == null) return;

            if (result == null) throw new Exception("GetNotificationCenterAsync returned null");

            notifications.AddRange(result);
            canLoadMore = result.Count == 48;
            ShowContent();
        }
        catch (OperationCanceledException)
        {
            // Ignore
        }
        catch (Exception e)
        {
            // No error view is shown here; the list stays as it was. canLoadMore stays false, so
            // no further pages load until Load runs again.
            Log.Warn(e, "Failed to load more notifications with offset {Offset}", notifications.Count);
        }
    }

    private void UpdateSeenNotifications()
    {
        if (seenNotifications.Count == 0) return;

        // The callbacks format the set as it stands when the request finishes.
        notificationManager.SetNotificationsAsSeenAsync(seenNotifications.ToArray()).AsyncCall(
            (ex, _) => Log.Warn(ex, "Failed to set notifications as seen [Notifications: {NotificationsIds}]", string.Join(", ", seenNotifications)),
            () => Log.Info("Notifications set successfully as seen [Notifications: {NotificationsIds}]", string.Join(", ", seenNotifications)));
    }

    protected override void SetUpNavigation(INavigationSetup navigation)
    {
        base.SetUpNavigation(navigation);
        navigation.Default = closeButton;
        
        var focusableItems = root.Query().Where(x => x.focusable).ToList();
        foreach (var entry in focusableItems)
        {
            entry.Navigation(navigation)
                .Left(root)
                .Right(root)
                .Up(root)
                .Down(root);
        }
        
        closeButton.Navigation(navigation);
    }

    private void OnScroll()
    {
        // Remaining distance to the bottom is content height minus viewport height minus offset.
        // For example, 2000 − 800 − 1100 = 100, which is under 120, so the next page is requested.
        if (scrollView.contentContainer.layout.height -
            scrollView.contentRect.height -
            scrollView.scrollOffset.y < 120f)
        {
            LoadMore().AsyncCall();
        }
    }

    void IAddressableScreen.RequestContainerUpdate()
    {
        
    }
}
