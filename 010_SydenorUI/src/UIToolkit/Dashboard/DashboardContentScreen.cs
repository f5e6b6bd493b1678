/*
 * Shows a dashboard tab whose content comes from a composite content container, switching between
 * loading, error and content views. SetAddress reads the active tab from the screen address and
 * starts LoadDataAsync, which fetches on a background thread and hands the result back to Set on
 * the main thread. Set either refreshes the existing container views in place through
 * TryUpdateCurrentContainers or rebuilds them, and records them in contentContainers. Tooltips and
 * controller navigation then read that list and whichever view is displayed. LoadViews must run
 * before SetAddress or Reload, because it assigns the UI elements they use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Detail;
using Sydenor.UI.UIToolkit.UserMenu;
using UnityEngine;
using UnityEngine.UIElements;
using static PeldaRia.Utils.Threading.SafeAsyncCallExtension;
using static Sydenor.UI.UIToolkit.Common.Navigation.UitkNavigationExtensions;

namespace Sydenor.UI.UIToolkit.Dashboard
{
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class DashboardContentScreen : UitkScreen, IAddressableScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// One entry per child of the last composite container, kept in container order. The view
        /// script is null when creating that view threw, so only entries with a script have a root
        /// inside content, in the same relative order.
        /// </summary>
        private readonly List<(IContentContainer container, DetailContainerScript containerScript)> contentContainers = new();

        protected override bool ApplySafeLeftOffset => true;

        /// <summary>
        /// Replaced on every load. Cancelling the previous source makes an older LoadDataAsync stop
        /// before touching the UI, so only the newest request writes to the screen.
        /// </summary>
        private CancellationTokenSource loadCts;

        public IScreenAddress Address { get; private set; }

        private ContentMenu contentMenu;

        private StatusBar statusBar;

        private VisualElement content;

        private VisualElement error;

        private Button tryAgainButton;

        private VisualElement loading;

        private ScrollView contentScrollView;

        private void Start()
        {
            UserMenuScreen.FetchNewFeatures().AsyncCall(); // Prefetch the newest changes
        }

        public override void Close()
        {
            // Cancels a pending fetch so that a late result does not update a closed screen.
            loadCts?.Cancel();
            base.Close();
        }

        public override void OnEscape()
        {
            Screens.NavigateTo(new UserMenuScreenAddress());
        }

        public void SetAddress(IScreenAddress address)
        {
          
            // True when the new address matches the current one, ignoring the parameters the
            // comparer excludes, and content is already shown. In that case the existing views and
            // scroll position stay while the data reloads.
            var onlyChangeTab = ContentContainerAddress.CommonExcludedParametersComparer.Equals(Address, address) && content.GetDisplay();

            Address = address;
            // Analytics data is replaced before validation, so it follows the new address even
            // when the error view is shown.
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);

            if (!Address.IsOfScreen(DashboardScreenAddress.Any))
            {
                Log.Error($"For {typeof(DashboardContentScreen)} is expected address of root {nameof(ScreenType.DashboardScreen)}, address: {{Address}}", Address);
                ShowError();
                return;
            }

            string strTabName = null;
            DashboardScreenTab tabName = default;

            // The tab is read first as the enum type and, failing that, as a string. A string
            // value is parsed case-insensitively below, so a differently cased member name still
            // selects its tab.
            if (!Address.TryGetParameter("active-tab", out tabName) &&
                !Address.TryGetParameter("active-tab", out strTabName))
            {
                Log.Error("Dashboard is not valid [Address: {Address}]", $"{Address:A}");
                ShowError();
                return;
            }

            // After a successful enum read, strTabName stays null and this parse is skipped.
            if (!string.IsNullOrEmpty(strTabName) &&
                !Enum.TryParse(strTabName, true, out tabName))
            {
                Log.Error("Dashboard is not valid [Address: {Address}]", $"{Address:A}");
                ShowError();
                return;
            }

            contentMenu.SetDashboardMode(ContentMenu.ButtonFromTabType(tabName));
            // Renames the Unity object after the tab, giving names such as
            // "DashboardContentScreen-" followed by the tab's enum name.
            name = $"{nameof(DashboardContentScreen)}-{tabName:G}";
                  
            // Cancel current loading and start a new one
            loadCts?.Cancel();
            loadCts = new CancellationTokenSource();
            // On a real address change, the old views, container list and scroll offset are
            // cleared so that stale content never shows under the loading view.
            if (!onlyChangeTab)
            {
                ShowLoading();
                content.Clear();
                contentContainers.Clear();
                contentScrollView.scrollOffset = Vector2.zero;
            }

            LoadDataAsync(address, loadCts.Token).AsyncCall();
        }

        private async Task LoadDataAsync(IAddressable address, CancellationToken ct = default)
        {
            // The fetch runs off the main thread. Nothing in the UI may be touched until
            // MainThreadAsync below.
            await Awaitable.BackgroundThreadAsync();
            var provider = IoC.Get<IContentProvider>();
            IContentContainer container;
            try
            {
                container = await provider.GetContentContainerAsync(address, ct: ct);
            }
            catch (ContentProviderException e)
            {
                Log.Error(e, "Failed to load content for detail screen {Address}", new object [] {Address});
                container = null;
            }
            catch (OperationCanceledException)
            {
                // A cancelled fetch exits quietly, leaving the UI to the request that replaced it.
                return;
            }

            await Awaitable.MainThreadAsync();
            // A null panel means the root is no longer attached. A cancelled token means a newer
            // load has started, so this result is dropped.
            if (root.panel == null || ct.IsCancellationRequested)
            {
                return;
            }

            if (container == null)
            {
                ShowError();
            }
            else
            {
                Set(container);
            }
        }

        /// <summary>
        /// With reloadInBackground set, the current view stays visible during the fetch. Content is
        /// not cleared here, so Set can update the views in place when the container addresses
        /// still match.
        /// </summary>
        private void Reload(bool reloadInBackground)
        {
            if (Address == null)
            {
                return;
            }

            // Cancel current loading and start a new one
            loadCts?.Cancel();
            loadCts = new CancellationTokenSource();
            if (!reloadInBackground)
            {
                ShowLoading();
            }

            LoadDataAsync(Address, loadCts.Token).AsyncCall();
        }

        private void Set(IContentContainer container)
        {
            // LoadDataAsync never passes null. Any non-composite container is reported with its
            // type name and ends in the error view.
            if (container is not ICompositeContentContainer combinatoryContainer)
            {
                Log.Error($"{typeof(DashboardContentScreen)} can handle only composite content containers. Actual container type: {{ContainerType}}, address: {{Address}}",
                    container?.GetType()?.Name,
                    Address);
                ShowError();
                return;
            }

            // When the children's addresses are unchanged, the existing views are reused, which
            // keeps the scroll position and element state.
            if (TryUpdateCurrentContainers(combinatoryContainer.Containers))
            {
                if (!content.GetDisplay())
                {
                    ShowContent();
                }

                return;
            }

            content.Clear();
            contentContainers.Clear();
            // Every entry starts with a null script, so a view that fails to build leaves its slot
            // empty. The loop below then moves on to the remaining containers.
            contentContainers.AddRange(combinatoryContainer.Containers.Select(x => (x, (DetailContainerScript)null)));
            for (var i = 0; i < contentContainers.Count; i++)
            {
                var currentContainer = contentContainers[i].container;
                try
                {
                    var containerView = UitkContainerViews.CreateFromContainer(currentContainer);
                    contentContainers[i] = (currentContainer, containerView);
                    
                    content.Add(containerView.Root);
                }
                catch (Exception e)
                {
                    Log.Error(
                        e,
                        "DashboardContentScreen can't create view for {Type} ({e})",
                        currentContainer.GetType().FullName,
                        e);
                }
            }
            
            ShowContent();
        }

        private bool TryUpdateCurrentContainers(IReadOnlyList<IContentContainer> updatedContainers)
        {
            // This needs the same count and pairwise equal addresses in order under the comparer.
            // For example, three old views against four new containers returns false, which forces
            // a full rebuild in Set.
            if (!contentContainers.Select(x => x.container.Address)
                    .SequenceEqual(
                        updatedContainers.Select(x => x.Address),
                        ContentContainerAddress.CommonExcludedParametersComparer ))
            {
                return false;
            }

            for (var i = 0; i < contentContainers.Count; i++)
            {
                var updatedContainer = updatedContainers[i];
                try
                {
                    if (contentContainers[i].containerScript != null)
                    {
                        // The existing view is re-initialised with the new data. The list slot is
                        // then reassigned because list entries are value tuples, and changing a
                        // copy would not store the new container.
                        contentContainers[i].containerScript.InitContainer(updatedContainer);
                        contentContainers[i] = (updatedContainer, contentContainers[i].containerScript);
                    }
                    else
                    {
                        var containerView = UitkContainerViews.CreateFromContainer(updatedContainer);
                        contentContainers[i] = (updatedContainer, containerView);
                        // Counts the earlier entries that have a view, which is this view's
                        // position among content's children. For example, with views at entries 0
                        // and 2 and a failed entry 1, retrying entry 1 inserts at index 1, between
                        // them.
                        var insertIndex = contentContainers.Take(i).Count(x => x.containerScript != null);
                        content.Insert(insertIndex, containerView.Root);
                    }
                }
                catch (Exception e)
                {
                    Log.Error(
                        e,
                        "DashboardContentScreen can't update/create view for {Type} ({e})",
                        updatedContainer.GetType().FullName,
                        e);
                }
            }

            return true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            // Marks the object as having no tab until SetAddress renames it.
            name = $"{typeof(DashboardContentScreen).Name}-empty";
            
            contentMenu = new(root.AssertQ("ContentMenu"), ContentMenu.ContentMenuButton.Back);
            statusBar = new (root.AssertQ("StatusBar"));
            content = root.AssertQ(null, "dynamic-content");
            error = root.AssertQ(null, "dynamic-error-view");
            tryAgainButton = error.AssertQ<Button>();

            loading = root.AssertQ(null, "dynamic-loading");
            contentScrollView = root.AssertQ<ScrollView>("ContentScrollView");
            _ = new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), contentScrollView);

            // Try again shows the loading view and fetches the current address again.
            tryAgainButton.Clicked(() => Reload(false));

            // The screen starts in the loading state, before any address is set.
            ShowLoading();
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

            // Focus is scheduled on the content element rather than set immediately, so it runs on
            // a later scheduler tick after the display change.
            content.schedule.Execute(FocusDefault);
        }

        protected override VisualElement GetTooltipContent(string key, VisualElement target)
        {
            // Depend on container module
            foreach (var container in contentContainers)
            {
                var tooltip = container.containerScript?.TryBuildTooltip(key, target);
                if (tooltip != null)
                {
                    return tooltip;
                }
            }

            return base.GetTooltipContent(key, target);
        }
        
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Navigation is rebuilt to match the displayed state. While loading, only the status
            // bar and the content menu link to each other, and the menu takes default focus.
            if (loading.GetDisplay())
            {
                statusBar.NestedNavigation(navigation, default, default, contentMenu.Root);
                contentMenu.NestedNavigation(navigation, default, default, default, statusBar);
                
                navigation.Default = contentMenu;
            }
            else if (error.GetDisplay())
            {
                // In the error state, the try-again button sits below the status bar and to the
                // right of the menu, and it gets default focus.
                statusBar.NestedNavigation(navigation, default, tryAgainButton, contentMenu.Root);
                contentMenu.NestedNavigation(navigation, default, default, default, statusBar.Or(tryAgainButton));
                
                tryAgainButton.Navigation(navigation)
                    .Up(statusBar.Root)
                    .Left(contentMenu.Root);
                
                navigation.Default = tryAgainButton;
            }
            else
            {
                // Only views that were actually created take part in navigation.
                var containerScripts = contentContainers.Where(x => x.containerScript != null).Select(x => x.containerScript).ToList();
                for (var i = 0; i < containerScripts.Count; i++)
                {
                    var containerScript = containerScripts[i];
                    if (containerScript == null)
                    {
                        continue;
                    }
                    
                    // Up targets are the previous views, nearest first, then the status bar. Down
                    // targets are the following views, then the status bar. For three views A, B
                    // and C, B goes up to A and down to C, and both directions fall back to the
                    // status bar.
                    var navUp = containerScripts.Take(i).Reverse().Cast<UitkTemplateScript>().Append(statusBar).AsTargetPriorities();
                    var navDown = containerScripts.Skip(i + 1).Cast<UitkTemplateScript>().Append(statusBar).AsTargetPriorities();
                    containerScript.NestedNavigation(navigation, navUp, navDown, contentMenu.Root);   
                }
                
                // The status bar leads down into the content and left to the menu.
                statusBar.NestedNavigation(navigation, default, content, contentMenu.Root);
                contentMenu.NestedNavigation(navigation, default, default, default, statusBar.Or(content));
                
                navigation.Default = contentMenu.Root;                
            }
        }

        void IAddressableScreen.RequestContainerUpdate()
        {
            Address.WithCacheOmit(true);
            // The background reload keeps the current content visible. If the refreshed children
            // keep their addresses, Set updates their views in place.
            Reload(true);
        }
    }
}
