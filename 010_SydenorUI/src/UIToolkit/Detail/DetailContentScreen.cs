/*
 * Loads a content container for an address and shows it as a stack of child views, with separate
 * loading, error and content panels. SetAddress, Reload and the container-update request each
 * cancel the previous CancellationTokenSource and start LoadDataAsync. That method fetches on a
 * background thread, returns to the main thread, and passes the result to Set or ShowError. Set
 * either updates the existing views in place or rebuilds them, keeping contentContainers in step
 * with the children of the content element. SetAddress calls ShowLoading, which dereferences
 * fields assigned in LoadViews, so LoadViews must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using VisualElement = UnityEngine.UIElements.VisualElement;

namespace Sydenor.UI.UIToolkit.Detail
{
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class DetailContentScreen : UitkScreen, IAddressableScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Replaced on every load. Cancelling the old source makes an older request that finishes
        /// late stop at the IsCancellationRequested check instead of overwriting newer content.
        /// </summary>
        private CancellationTokenSource loadCts;

        private ContentMenu contentMenu;
        private StatusBar statusBar;

        private VisualElement content;
        private VisualElement error;
        private Button tryAgainButton;
        private VisualElement loading;

        private RemoteImage backgroundImage;

        /// <summary>
        /// One entry per container, in the provider's order. The script is null where view creation
        /// failed, and only non-null scripts have their Root added to the content element, in the
        /// same relative order.
        /// </summary>
        private readonly List<(IContentContainer container, DetailContainerScript script)> contentContainers = new();

        protected override bool ApplySafeLeftOffset => true;

        public IScreenAddress Address { get; private set; }

        public override void Close()
        {
            // Cancels a pending load so that its continuation returns early instead of touching
            // the closed screen.
            loadCts?.Cancel();
            base.Close();
        }

        public override void OnEscape()
        {
            Close();
        }

        public void SetAddress(IScreenAddress address)
        {
            Address = address;
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);
            // The earlier request must be cancelled before its source is replaced, or its result
            // could still be applied after this one.
            loadCts?.Cancel();
            loadCts = new CancellationTokenSource();
            ShowLoading();
            LoadDataAsync(address, loadCts.Token).AsyncCall();
        }

        private async Task LoadDataAsync(IAddressable address, CancellationToken ct = default)
        {
            // Moves the rest of the method onto a background thread, so the provider call does not
            // block the main thread.
            await Awaitable.BackgroundThreadAsync();

            IContentContainer container;
            try
            {
                // Cancellation of ct surfaces as OperationCanceledException, which is handled
                // below by returning without changing the view.
                container = await IoC.Get<IContentProvider>().GetContentContainerAsync(address, ct: ct);
            }
            catch (ContentProviderException e)
            {
                Log.Error(e, "Failed to load content for detail screen {Address}", Address);
                // A provider failure is not rethrown. It becomes a null container, which shows the
                // error panel once back on the main thread.
                container = null;
            }
            catch (OperationCanceledException)
            {
                // return without doing anything if request was cancelled
                return;
            }

            // UI elements are only touched after this switch back to the main thread.
            await Awaitable.MainThreadAsync();

            // return if view was destroyed in the meantime
            if (root.panel is null || ct.IsCancellationRequested)
                return;

            if (container is null)
            {
                ShowError();
                return;
            }

            Set(container);
        }

        /// <summary>
        /// When reloadInBackground is true, the current panel stays visible while fetching. When
        /// false, the loading panel is shown first.
        /// </summary>
        private void Reload(bool reloadInBackground)
        {
            // Address is null until SetAddress has run, so there is nothing to reload.
            if (Address is null) return;

            loadCts?.Cancel();
            loadCts = new CancellationTokenSource();

            if (!reloadInBackground)
                ShowLoading();

            LoadDataAsync(Address, loadCts.Token).AsyncCall();
        }

        private void Set(IContentContainer container)
        {
            if (container is not ICompositeContentContainer compositeContainer)
            {
                Log.Error("DetailContentScreen can handle only composite content containers! Container: {container}, Address: {Addr}",
                    container.GetType().Name, container.Address);
                ShowError();
                return;
            }

            SetBackground(compositeContainer);

            // A true result means the views were updated in place, so the rebuild below is
            // skipped.
            if (TryUpdateCurrentContainers(compositeContainer.Containers))
            {
                // if it is a repeated request and the containers are equal (based on category - ignoring input parameters from filters),
                // then just update the existing containers.
                if (!content.GetDisplay())
                    ShowContent();
                return;
            }

            content.Clear();
            contentContainers.Clear();
            // Seeds every entry with a null script, so list indices match container indices even
            // if a view fails to build.
            contentContainers.AddRange(compositeContainer.Containers.Select(x => (x, (DetailContainerScript)null)));

            for (var i = 0; i < contentContainers.Count; i++)
            {
                var current = contentContainers[i].container;

                try
                {
                    var helper = UitkContainerViews.CreateFromContainer(current);
                    contentContainers[i] = (current, helper);
                    content.Add(helper.Root);
                }
                catch (Exception e)
                {
                    // The entry keeps a null script and no element is added for it. Later
                    // container indices then no longer equal child indices in content.
                    Log.Error(e, "DetailContentScreen can't create view for {Type} ({e})", current.GetType().FullName, e);
                }
            }
            ShowContent();
        }

        /// <summary>
        /// Returns false, and touches nothing, when the address sequences differ in length or in
        /// any element under the comparer. Two empty sequences compare equal, so an empty result
        /// returns true.
        /// </summary>
        private bool TryUpdateCurrentContainers(IReadOnlyList<IContentContainer> updatedContainers)
        {
            // if counts or addresses (without cache options) of containers don't match then just rebuild everything
            if (!contentContainers.Select(x => x.container.Address)
                                  .SequenceEqual(updatedContainers.Select(x => x.Address), ContentContainerAddress.CommonExcludedParametersComparer))
                return false;

            for (var i = 0; i < contentContainers.Count; i++)
            {
                var updatedContainer = updatedContainers[i];

                try
                {
                    // An existing view is re-initialised with the new container rather than
                    // recreated.
                    if (contentContainers[i].script is not null)
                    {
                        contentContainers[i].script.InitContainer(updatedContainer);
                        contentContainers[i] = (updatedContainer, contentContainers[i].script);
                    }
                    else
                    {
                        // A view that failed to build earlier is retried here.
                        var newScript = UitkContainerViews.CreateFromContainer(updatedContainer);
                        contentContainers[i] = (updatedContainer, newScript);
                        // The child index equals the number of non-null scripts before i. For
                        // example, with scripts [s0, null, s2] and i = 1, one script precedes it,
                        // so the new root is inserted at index 1, between s0 and s2.
                        var scriptsBefore = contentContainers.Take(i).Count(x => x.script is not null);
                        content.Insert(scriptsBefore, newScript.Root);
                    }
                }
                catch (Exception e)
                {
                    // Nothing is replaced for this index, so the entry keeps its old container and
                    // script.
                    Log.Error(e, "DetailContentScreen can't update/create view for {Type} ({e})", updatedContainer.GetType().FullName, e);
                }
            }

            return true;
        }

        private void SetBackground(ICompositeContentContainer container)
        {
            if (string.IsNullOrEmpty(container.MetaData?.Background?.ResourcePath))
            {
                // remove background image
                backgroundImage.Url = null; // also unloads current image if previously another one was set.
                backgroundImage.SetDisplay(false);
                return;
            }

            // Clears the previous URL before showing the element again, which unloads an earlier
            // dynamic image.
            backgroundImage.Url = null;
            backgroundImage.SetDisplay(true);
            // Dynamic backgrounds are loaded from the path as a URL. Any other type is treated as
            // a Resources asset path.
            if (container.MetaData.Background.Type == BackgroundImageViewModel.BackgroundType.Dynamic)
            {
                backgroundImage.Blurred = container.MetaData.Background.Blurred;
                backgroundImage.Url = container.MetaData.Background.ResourcePath;
                return;
            }

            // A non-null result means a Texture2D exists at that Resources path.
            if (Resources.Load<Texture2D>(container.MetaData.Background.ResourcePath) != null)
            {
                backgroundImage.style.backgroundImage =
                    new StyleBackground(Resources.Load<Texture2D>(container.MetaData.Background.ResourcePath));
                return;
            }

            // The element is hidden when the local asset is missing, so no stale image remains.
            backgroundImage.SetDisplay(false);
            Log.Warn("DetailContentScreen can't find local background image at {Path}", container.MetaData.Background.ResourcePath);
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            contentMenu = new ContentMenu(root.AssertQ<VisualElement>("ContentMenu"), Close);
            statusBar = new StatusBar(root.AssertQ<VisualElement>("StatusBar"));

            content = root.AssertQ<VisualElement>(className: "dynamic-content");
            error = root.AssertQ<VisualElement>(className: "dynamic-error-view");
            // Takes the first Button inside the error view.
            tryAgainButton = error.AssertQ<Button>();
            loading = root.AssertQ<VisualElement>(className: "dynamic-loading");

            backgroundImage = root.AssertQ<RemoteImage>("RemoteImage");

            new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), root.AssertQ<ScrollView>("ContentScrollView"));

            // A retry shows the loading panel, unlike the background reload used for container
            // updates.
            tryAgainButton.Clicked(() => { Reload(false); });

            // The screen starts in the loading state until a container or an error arrives.
            ShowLoading();
        }

        /// <summary>
        /// Exactly one of the three panels is displayed after each Show method, and SetUpNavigation
        /// branches on which one it is.
        /// </summary>
        private void ShowError()
        {
            content.SetDisplay(false);
            error.SetDisplay(true);
            loading.SetDisplay(false);
            backgroundImage.SetVisible(false);
            ReScan();
        }

        private void ShowLoading()
        {
            content.SetDisplay(false);
            error.SetDisplay(false);
            loading.SetDisplay(true);
            backgroundImage.SetVisible(false);
            ReScan();
        }

        private void ShowContent()
        {
            content.SetDisplay(true);
            error.SetDisplay(false);
            loading.SetDisplay(false);
            backgroundImage.SetVisible(true);
            ReScan();

            // schedule.Execute defers FocusDefault to a later scheduler tick instead of calling it
            // immediately.
            content.schedule.Execute(FocusDefault);
        }

        /// <summary>
        /// Asks each child view in list order, skips null scripts through the null-conditional
        /// call, and returns the first non-null tooltip. The base implementation is used only when
        /// no view supplies one.
        /// </summary>
        protected override VisualElement GetTooltipContent(string key, VisualElement target)
        {
            foreach (var (_, script) in contentContainers)
            {
                var tooltip = script?.TryBuildTooltip(key, target);
                if (tooltip is not null)
                    return tooltip;
            }

            return base.GetTooltipContent(key, target);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // While loading, only the content menu and status bar are linked, and the menu takes
            // default focus.
            if (loading.GetDisplay())
            {
                statusBar.NestedNavigation(navigation, left: contentMenu);
                contentMenu.NestedNavigation(navigation, right: statusBar);
                navigation.Default = contentMenu;
                return;
            }

            // On error, the status bar and content menu lead to the retry button, which also
            // becomes the default.
            if (error.GetDisplay())
            {
                statusBar.NestedNavigation(navigation, down: tryAgainButton, left: contentMenu);
                contentMenu.NestedNavigation(navigation, right: statusBar.Or(tryAgainButton));
                tryAgainButton.Navigation(navigation).Up(statusBar).Left(contentMenu);
                navigation.Default = tryAgainButton;
                return;
            }

            var allVisualElements =
                contentContainers.Where(x => x.script is not null).Select(x => x.script).ToList(); // content containers
            for (var i = 0; i < allVisualElements.Count; i++)
            {
                var element = allVisualElements[i];
                if (element is null) continue; // skip if for some reason the element is null

                // Up targets are the earlier views, nearest first, then the status bar. For views
                // [v0, v1, v2] and i = 2, up tries v1, then v0, then the status bar, and down is
                // empty. For i = 0, up goes straight to the status bar.
                var upTarget = allVisualElements.Take(i).Reverse<UitkTemplateScript>().Append(statusBar).AsTargetPriorities();
                var downTarget = allVisualElements.Skip(i + 1).AsTargetPriorities(); // other content elements
                var leftTarget = contentMenu;

                element.NestedNavigation(navigation, up: upTarget, down: downTarget, left: leftTarget);
            }

            // Down from the status bar enters the content element.
            statusBar.NestedNavigation(navigation, down: content, left: contentMenu); // status bar
            // Right from the content menu goes to the status bar first, with content as the
            // alternative.
            contentMenu.NestedNavigation(navigation, right: statusBar.Or(content)); // content menu
            navigation.Default = contentMenu;
        }

        void IAddressableScreen.RequestContainerUpdate()
        {
            Address.WithCacheOmit(true);
            // A background reload keeps the current views visible. If the new addresses match,
            // TryUpdateCurrentContainers refreshes them in place.
            Reload(true);
        }
    }
}
