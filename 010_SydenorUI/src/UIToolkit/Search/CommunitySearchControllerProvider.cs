/*
 * Supplies the community tab of the search screen. It reads the shared filter through the base
 * class delegates as a SocialSearchFilter, and only the filter's search text goes into each
 * SocialManager query. Init resets that filter, RunSearchAsync fetches the first page of up to 48
 * tiles, and RunSearchMoreAsync fetches later pages from an offset. It also supplies a title link
 * that opens community creation in a browser, or shows it as a QR code dialog when no external
 * browser is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Search;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Search.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;

namespace Sydenor.UI.UIToolkit.Search
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    public class CommunitySearchControllerProvider : SearchControllerProvider
    {
        private readonly SocialManager socialManager;
        private readonly SydenorUrlProvider urlProvider;

        public CommunitySearchControllerProvider(
            Func<ISearchFilterData> getFilter,
            Action<ISearchFilterData> setFilter,
            Action<IReadOnlyList<SearchTagGroup>> tagsLoaded)
            : base(getFilter, setFilter, tagsLoaded)
        {
            // Both services are resolved from the Caliburn.Micro IoC container at construction, so
            // they must be registered before any provider is created.
            socialManager = IoC.Get<SocialManager>();
            urlProvider = IoC.Get<SydenorUrlProvider>();
        }

        public SocialSearchFilter ClubFilter
        {
            // The cast throws InvalidCastException if the shared filter holds another filter type;
            // a null filter passes through as null.
            get => (SocialSearchFilter)GetFilter();
            set => SetFilter(value);
        }

        public override async Task Init(CancellationToken ct)
        {
            ClubFilter = SocialSearchFilter.DefaultState;
        }

        public override async Task<SearchScreenController.Results> RunSearchAsync(CancellationToken ct)
        {
            var query = new SearchQuery
            {
                SearchText = ClubFilter.SearchedText,
                Limit = 48
            };

            var result = await socialManager.SearchCommunitiesAsync(query, ct);

            // If cancellation was requested while the manager call was in flight, this aborts
            // before any tiles are built.
            ct.ThrowIfCancellationRequested();

            // Only a null result or a null Items list is rejected; an empty list passes and yields
            // zero tiles.
            if (result?.Items == null)
            {
                throw new Exception("Search communities result is null or contains no items");
            }

            // OfType drops null entries and any item that is not a BaseTileViewModel.
            var communityTiles = result.Items
                .OfType<BaseTileViewModel>()
                .ToList();

            // Unlike the event and route providers, no results header title is passed.
            return new SearchScreenController.Results(communityTiles, false, result.TotalCount, null);

        }

        public override async Task<IEnumerable<BaseTileViewModel>> RunSearchMoreAsync(CancellationToken ct, int offset)
        {
            var query = new SearchQuery
            {
                SearchText = ClubFilter.SearchedText,
                Offset = offset,
                Limit = 48
            };

            var result = await socialManager.SearchCommunitiesAsync(query, ct);
            if (result?.Items == null)
            {
                throw new Exception("Search more communities result is null or contains no items");
            }

            var communityTiles = result.Items
                .OfType<BaseTileViewModel>()
                .ToList();

            return communityTiles;
        }

        /// <summary>
        /// Does nothing, so filterApplied is never called for community search.
        /// </summary>
        public override void ShowFilterPanel(Action<ISearchFilterData> filterApplied)
        {
        }

        public override (string, string, Action, Func<Task>) TitleLinkButton()
        {
            // The Action slot is null, so the click is handled by the async callback slot.
            return (I18n.Get("SocialCreateCommunityLabel"), "create-community-button", null, OpenCreateCommunityAsync);
        }

        private async Task OpenCreateCommunityAsync()
        {
            // Without an external browser, the public URL is shown as a QR code instead of being
            // opened.
            if (!AppConfig.CanUseExternalBrowser)
            {
                var dialog =
                    QRDialog.Create(QRDialogViewModelFactory.CreateFromStringUrl(
                        urlProvider.GetPublicUrl(RidersPortalAuthUrl.SocialCreateCommunity.ToPublic()).ToString(),
                        I18n.Get("SocialCreateCommunityLabel")));
                Screens.ShowUitkDialog(dialog);
                return;
            }

            // Any exception, whether from fetching the authenticated URL or from opening it, falls
            // back to opening the public URL.
            try
            {
                UIUtils.OpenUrl(
                    await urlProvider.GetAuthUrl(RidersPortalAuthUrl.SocialCreateCommunity));
            }
            catch
            {
                UIUtils.OpenUrl(
                    urlProvider.GetPublicUrl(RidersPortalAuthUrl.SocialCreateCommunity.ToPublic()));
            }
        }
    }
}
