/*
 * Runs a club search view built with UI Toolkit. It looks up its elements, passes trimmed search
 * text and retry clicks to a ClubSearchController it adds to the same game object, and shows what
 * that controller reports. Exactly one of five content panels (results, more-characters hint, no
 * results, searching, error) is visible at a time, chosen by the public callbacks. Results arrive
 * as tile view models that either replace the grid or are appended to it, and scrolling near the
 * bottom asks the controller for another page. A link button opens the club-creation page in a
 * browser, or shows it as a QR code where no external browser may be used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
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
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Uri=System.Uri;
namespace Sydenor.UI.UIToolkit.Search.SocialSearch
{
    using UIUtils = Sydenor.UI.Common.UIUtils;
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class ClubSearchScreen: UitkScreen, IScaling<DashboardScaling>
    {
        public override string AnalyticName => "club-search";
        protected override bool ApplySafeLeftOffset => true;
        private enum ContentState
        {
            Searching,
            MoreCharacters,
            NoResults,
            Error,
            ResultsReady
        }
        /// <summary>
        /// Set in CreateController and kept so the handlers wired in LoadViews can send search
        /// text, reloads and paging requests to it.
        /// </summary>
        private ClubSearchController controller;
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
        /// <summary>
        /// Adds the controller as a component on this screen's own game object and stores it in the
        /// field in the same expression.
        /// </summary>
        protected override UitkScreenController CreateController()
        {
            return controller = gameObject.AddComponent<ClubSearchController>();
        }

        public override void OnEscape()
        {
            Close();
        }
        
        /// <summary>
        /// Resolves each element by name with AssertQ, wires the handlers, then empties the grid
        /// and starts the first load through Reload.
        /// </summary>
        protected override void LoadViews()
        {
            base.LoadViews();
            urlProvider = IoC.Get<SydenorUrlProvider>();
            contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);
            statusBar = new StatusBar(root.AssertQ("StatusBar"));
            searchField = new TextFieldContainer(root.AssertQ("SearchFieldContainer"));
            clearButton = root.AssertQ<Button>("ClearButton");
            
            var content = root.AssertQ("Content");
            results = content.AssertQ("Results");
            moreCharacters = content.AssertQ("MoreCharacters");
            noResults = content.AssertQ("NoResults");
            searching = content.AssertQ("Searching");
            error = content.AssertQ("Error");
            tryAgainButton = error.AssertQ<Button>("TryAgainButton");
            
            linkButton = root.AssertQ<Button>("Link");
            
            var scrollView = root.AssertQ<ScrollView>("ScrollView");
            // The check runs on both scroll changes and layout changes, so a page can be requested
            // when the content height changes without the user scrolling, for example after tiles
            // are added.
            scrollView.verticalScroller.valueChanged += _ => OnScroll(scrollView);
            scrollView.RegisterCallback<GeometryChangedEvent>(_ => OnScroll(scrollView));
    
            var backToRoot = new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), scrollView);
    
            clearButton.Clicked(() =>
            {
                searchField.Text = string.Empty;
            }, "clear-button");
            
            tryAgainButton.Clicked(controller.Reload, "try-again-button");
            
            // Sets the starting visibility before the change callback exists, because that
            // callback fires only on later edits.
            clearButton.SetDisplay(searchField.Text.Length > 0);
            
            searchField.RegisterValueChangedCallback(evt =>
            {
                // Visibility follows the raw text while the controller gets the trimmed text, so a
                // field holding only spaces shows the clear button but searches with an empty
                // string.
                clearButton.SetDisplay(evt.newValue.Length > 0);
                controller.CurrentSearchText = evt.newValue.Trim();
            });
            
            linkButton.Clicked(() =>
            {
                OpenCreateClubAsync().AsyncCall();
            }, "create-club-button");
            
            // Removes any children present in the loaded layout, so that incremental appends,
            // which count from results.childCount, start from zero.
            results.Clear();
            controller.Reload();
        }
        
        /// <summary>
        /// Shows only the searching panel; the results grid is hidden, but its tiles are kept.
        /// </summary>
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
        
        /// <summary>
        /// With incremental set, models is the whole accumulated list and only entries past the
        /// current child count are added: with 20 tiles shown and 40 models, indices 20 to 39 are
        /// appended and the visible panel is left as it is. Otherwise the grid is rebuilt, or, for
        /// an empty list, the no-results panel is shown and the old tiles stay hidden rather than
        /// cleared.
        /// </summary>
        public void ClubsLoaded(List<BaseTileViewModel> models, bool incremental)
        {
            if (incremental)
            {
                for (int i = results.childCount; i < models.Count; i++)
                {
                    AddTile(models[i]);
                }
                ReScan();
                return;
            }
            
            if (models.Count == 0)
            {
                UpdateContentState(ContentState.NoResults);
            }
            else
            {
                results.Clear();
                foreach (var club in models)
                {
                    AddTile(club);
                }
                UpdateContentState(ContentState.ResultsReady);
            }
            ReScan();
        }
        
        /// <summary>
        /// A failure to create a tile is logged and skipped, so one bad model does not stop the
        /// rest of the list from showing; that model then has no tile in the grid.
        /// </summary>
        private void AddTile(BaseTileViewModel tileModel)
        {
            try
            {
                var tile = UitkTileAssets.CreateFromViewModel(tileModel, TileSizeType.Medium);
                tile.SetGridMargins();
                results.Add(tile.Root);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to create tile for model {tileModel?.GetType()}: {e.Message}");
            }
        }
        
        /// <summary>
        /// Each panel's display comes from a single comparison with state, so exactly one panel is
        /// visible after any call.
        /// </summary>
        private void UpdateContentState(ContentState state)
        {
            results.SetDisplay(state == ContentState.ResultsReady);
            moreCharacters.SetDisplay(state == ContentState.MoreCharacters);
            noResults.SetDisplay(state == ContentState.NoResults);
            searching.SetDisplay(state == ContentState.Searching);
            error.SetDisplay(state == ContentState.Error);
        }

        /// <summary>
        /// Focus starts on the content menu. The status bar leads down to the link button or the
        /// search field, and both the search field and the clear button lead down into the results
        /// grid.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigationToSet)
        {
            navigationToSet.Default = contentMenu;

            statusBar
                .NestedNavigation(navigationToSet, left: contentMenu, down: UitkNavigation.NavTarget.OneOf(linkButton, searchField));

            linkButton
                .Navigation(navigationToSet)
                .Up(statusBar)
                .Down(searchField);
            
            searchField.Root
                .Navigation(navigationToSet)
                .Up(linkButton)
                .Right(clearButton)
                .Left(contentMenu)
                .Down(results);

            clearButton
                .Navigation(navigationToSet)
                .Up(statusBar)
                .Left(searchField)
                .Down(results);

            contentMenu
                .NestedNavigation(navigationToSet, right: statusBar);

            // The tile list is a snapshot of the grid's current children. Each tile is given the
            // full list to find neighbours in, with the content menu as an extra left target and
            // the search field as an extra up target, and it is made focusable.
            var tiles = results.Children().ToList();
            tiles.ForEach(x =>
            {
                x
                    .Navigation(navigationToSet)
                    .Left(tiles, contentMenu)
                    .Right(tiles)
                    .Up(tiles, searchField)
                    .Down(tiles);
                x.focusable = true;
            });
        }
        
        /// <summary>
        /// Shows a QR dialog or opens the web browser.
        /// </summary>
        private async Task OpenCreateClubAsync()
        {
            // Without an external browser, the public club-creation URL is shown as a QR code with
            // a translated label. Otherwise an authenticated URL is fetched first.
            if (!AppConfig.CanUseExternalBrowser)
            {
                var dialog = QRDialog.Create(
                    QRDialogViewModelFactory.CreateFromStringUrl(
                        urlProvider.GetPublicUrl(RidersPortalAuthUrl.SocialCreateClub.ToPublic()).ToString(),
                        I18n.Get("SocialCreateClubLabel")));
                ShowDialog(dialog, true);
            }
            else
            {
                try
                {
                    var uri = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.SocialCreateClub);
                    // check before opening url if screen was destroyed 
                    // (can happen after await when app was closed) 
                    if (root.panel == null)
                    {
                        return;
                    }
                    
                    UIUtils.OpenUrl(uri);
                }
                catch
                {
                    // If SSO url could not be generated, open the
                    // public (unauthenticated) URI directly.
                    UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.SocialCreateClub.ToPublic()));
                }
            }
        }
        
        /// <summary>
        /// The distance left to scroll is the content height minus the visible height minus the
        /// current offset. With content 2000 px, viewport 800 px and offset 1100 px it is 100,
        /// which is under 150, so another page is requested. With five or fewer tiles, scrolling
        /// never requests one.
        /// </summary>
        private void OnScroll(ScrollView scrollView)
        {
            if (scrollView.contentContainer.layout.height - scrollView.contentRect.height - scrollView.scrollOffset.y < 150 && results.childCount > 5)
            {
                controller.TryLoadMore();
            }
        }
    }
}
