/*
 * Shows a community search page whose content area displays one of five states: results, a prompt
 * for more characters, no results, searching, or an error. LoadViews looks up the named UI
 * elements, sends trimmed search text to the controller and starts the first load. The controller
 * reports back through OnLoadingStart, OnMoreCharacters, OnLoadError and CommunitiesLoaded, and
 * scrolling near the end asks it for more tiles. A link button opens the create-community page in
 * a browser, or shows it as a QR code when no external browser may be used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Navigation;

namespace Sydenor.UI.UIToolkit.Search.SocialSearch
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class CommunitySearchScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private CommunitySearchController controller;

        private ContentMenu contentMenu;
        private StatusBar statusBar;

        private TextFieldContainer searchField;
        private Button clearButton;

        private VisualElement results;
        private VisualElement moreCharacters;
        private VisualElement noResults;
        private VisualElement searching;
        private VisualElement error;

        private Button tryAgainButton;
        private Button linkButton;

        private SydenorUrlProvider urlProvider;

        public override string AnalyticName => "community-search";
        protected override bool ApplySafeLeftOffset => true;

        protected override UitkScreenController CreateController()
            => this.controller = gameObject.AddComponent<CommunitySearchController>();

        public override void OnEscape() => Close();

        protected override void LoadViews()
        {
            base.LoadViews();
            urlProvider = IoC.Get<SydenorUrlProvider>();

            contentMenu = new ContentMenu(root.AssertQ<VisualElement>("ContentMenu"), Close);
            statusBar = new StatusBar(root.AssertQ<VisualElement>("StatusBar"));

            searchField = new TextFieldContainer(root.AssertQ<VisualElement>("SearchFieldContainer"));
            clearButton = root.AssertQ<Button>("ClearButton");

            var content = root.AssertQ<VisualElement>("Content");

            results = content.AssertQ<VisualElement>("Results");
            moreCharacters = content.AssertQ<VisualElement>("MoreCharacters");
            noResults = content.AssertQ<VisualElement>("NoResults");
            searching = content.AssertQ<VisualElement>("Searching");
            error = content.AssertQ<VisualElement>("Error");

            tryAgainButton = error.AssertQ<Button>("TryAgainButton");
            linkButton = root.AssertQ<Button>("Link");

            var scrollView = root.AssertQ<ScrollView>("ScrollView");
            // Both scroll changes and layout changes re-check the distance to the end, so a list
            // too short to scroll can still ask for more.
            scrollView.verticalScroller.valueChanged += _ => { OnScroll(scrollView); };
            scrollView.RegisterCallback<GeometryChangedEvent>(_ => OnScroll(scrollView));

            var backToTopButton = root.AssertQ<Button>("BackToTop");
            new BackToBeginningButton(backToTopButton, scrollView);

            clearButton.Clicked(() => searchField.Text = string.Empty, "clear-button");
            // The clear button is only visible while the field holds text.
            clearButton.SetDisplay(searchField.Text.Length > 0);

            searchField.RegisterValueChangedCallback(evt =>
            {
                // Visibility follows the raw text while the controller receives the trimmed text,
                // so "  " shows the clear button but searches with "".
                clearButton.SetDisplay(evt.newValue.Length > 0);
                controller.CurrentSearchText = evt.newValue.Trim();
            });

            tryAgainButton.Clicked(controller.Reload, "try-again-button");
            linkButton.Clicked(() => OpenCreateCommunityAsync().AsyncCall(), "create-community-button");

            results.Clear();

            controller.Reload();
        }

        public void OnLoadingStart()
        {
            UpdateContentState(ContentState.Searching);
        }

        public void OnMoreCharacters()
        {
            UpdateContentState(ContentState.MoreCharacters);
        }

        public void OnLoadError()
        {
            UpdateContentState(ContentState.Error);
        }

        public void CommunitiesLoaded(List<BaseTileViewModel> models, bool incremental)
        {
            if (incremental)
            {
                // Only models past the number of tiles already shown are added, which relies on
                // the list keeping earlier tiles first; with 48 tiles shown and 96 models, indexes
                // 48 to 95 are added.
                for (var i = results.childCount; i < models.Count; i++)
                {
                    AddTile(models[i]);
                }

                ReScan();
            }
            else
            {
                if (models.Count == 0)
                {
                    // With no models the old tiles stay in the results element but are hidden,
                    // since only the no-results panel is shown.
                    UpdateContentState(ContentState.NoResults);
                }
                else
                {
                    // A full load rebuilds the grid from scratch so tiles from an earlier search
                    // are removed.
                    results.Clear();

                    foreach (var model in models)
                    {
                        AddTile(model);
                    }

                    UpdateContentState(ContentState.ResultsReady);
                }

                ReScan();
            }
        }

        private void AddTile(BaseTileViewModel tileModel)
        {
            try
            {
                var tile = UitkTileAssets.CreateFromViewModel(tileModel, TileSizeType.Large);
                tile.SetGridMargins();
                results.Add(tile.Root);
            }
            catch (Exception e)
            {
                // A failing tile is logged and skipped, so the remaining tiles still appear.
                Debug.LogError($"Failed to create tile for model {tileModel?.GetType()}: {e.Message}");
            }
        }

        private void UpdateContentState(ContentState state)
        {
            // Each state shows exactly one of the five content panels and hides the other four.
            results.SetDisplay(state == ContentState.ResultsReady);
            moreCharacters.SetDisplay(state == ContentState.MoreCharacters);
            noResults.SetDisplay(state == ContentState.NoResults);
            searching.SetDisplay(state == ContentState.Searching);
            error.SetDisplay(state == ContentState.Error);
        }

        protected override void SetUpNavigation(INavigationSetup navigationToSet)
        {
            navigationToSet.Default = contentMenu;

            statusBar.NestedNavigation(
                navigationToSet,
                default,
                UitkNavigation.NavTarget.OneOf(linkButton, searchField),
                contentMenu);

            linkButton.Navigation(navigationToSet)
                .Up(statusBar)
                .Down(searchField);

            searchField.Root.Navigation(navigationToSet)
                .Up(linkButton)
                .Right(clearButton)
                .Left(contentMenu)
                .Down(results);

            clearButton.Navigation(navigationToSet)
                .Up(statusBar)
                .Left(searchField)
                .Down(results);

            contentMenu.NestedNavigation(navigationToSet, right: statusBar);

            // The tile list is taken from the results' current children, so only tiles present
            // when this runs get navigation links.
            var tiles = results.Children().ToList();
            tiles.ForEach(
                x =>
                {
                    x.Navigation(navigationToSet)
                        .Left(tiles, contentMenu)
                        .Right(tiles)
                        .Up(tiles, searchField)
                        .Down(tiles);
                    // Tiles are made focusable so they can be reached by directional navigation.
                    x.focusable = true;
                });
        }

        #region Input callbacks

        private async Task OpenCreateCommunityAsync()
        {
            // Without an external browser the public create-community address is shown as a QR
            // code, and no authenticated address is requested.
            if (!AppConfig.CanUseExternalBrowser)
            {
                var dialog = QRDialog.Create(
                    QRDialogViewModelFactory.CreateFromStringUrl(
                        urlProvider.GetPublicUrl(RidersPortalAuthUrl.SocialCreateCommunity.ToPublic()).ToString(),
                        I18n.Get("SocialCreateCommunityLabel")));

                ShowDialog(dialog, true);
                return;
            }

            try
            {
                var link = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.SocialCreateCommunity);

                // A null panel means the screen left the UI while the address was being fetched,
                // so no browser is opened.
                if (root.panel == null)
                    return;

                UIUtils.OpenUrl(link);
            }
            catch
            {
                // Any failure to get the authenticated address falls back to opening the public
                // address.
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.SocialCreateCommunity.ToPublic()));
            }
        }

        #endregion

        private void OnScroll(ScrollView scrollView)
        {
            // Remaining distance is content height minus viewport height minus scroll offset; for
            // example 2000 − 800 − 1100 = 100, which is under 150, so more tiles are requested,
            // but only once more than five tiles are shown.
            if (scrollView.contentContainer.layout.height - scrollView.contentRect.height - scrollView.scrollOffset.y < 150 && results.childCount > 5)
            {
                controller.TryLoadMore();
            }
        }

        #region Nested types

        /// <summary>
        /// One value per content panel toggled by UpdateContentState.
        /// </summary>
        private enum ContentState
        {
            Searching,
            MoreCharacters,
            NoResults,
            Error,
            ResultsReady
        }

        #endregion
    }
}
