#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Http;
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

namespace Sydenor.UI.UIToolkit.Search;
using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;

public class ClubSearchControllerProvider : SearchControllerProvider {
    private readonly SocialManager socialManager;
    private readonly SydenorUrlProvider urlProvider;

    public ClubSearchControllerProvider( Func<ISearchFilterData> getFilter, Action<ISearchFilterData> setFilter, Action<IReadOnlyList<SearchTagGroup>> tagsLoaded ) :
        base( getFilter, setFilter, tagsLoaded ) {
        socialManager = IoC.Get<SocialManager>();
        urlProvider = IoC.Get<SydenorUrlProvider>();
    }

    public SocialSearchFilter ClubFilter {
        get => ( SocialSearchFilter )GetFilter();
        set => SetFilter( value );
    }

    public override async Task Init( CancellationToken ct ) {
        // Each init resets the filter to its default state.
        ClubFilter = SocialSearchFilter.DefaultState;
    }

    public override async Task<SearchScreenController.Results> RunSearchAsync( CancellationToken ct ) {
        // Pages hold 48 clubs; RunSearchMoreAsync uses the same size with an offset.
        SearchResult? res = await socialManager.SearchClubsAsync(
            new SearchQuery {
                SearchText = ClubFilter.SearchedText,
                Limit = 48
            }, ct );
        // A cancelled search throws here rather than returning stale results.
        ct.ThrowIfCancellationRequested();

        // A null result throws, while an empty item list is passed on as an empty page.
        if ( res?.Items == null ) {
            throw new Exception( "Search clubs result is null or contains no items" );
        }

        // OfType drops any item that is not a tile view model.
        return new SearchScreenController.Results(
            res.Items.OfType<BaseTileViewModel>().ToList(),
            false,
            res.TotalCount
        );
    }

    public override async Task<IEnumerable<BaseTileViewModel>> RunSearchMoreAsync( CancellationToken ct, int offset ) {
        SearchResult? res = await socialManager.SearchClubsAsync(
            new SearchQuery {
                SearchText = ClubFilter.SearchedText,
                Offset = offset,
                Limit = 48
            }, ct );

        if ( res?.Items == null ) {
            throw new Exception( "Search more clubs result is null or contains no items" );
        }

        return res.Items.OfType<BaseTileViewModel>().ToList();
    }

    public override void ShowFilterPanel( Action<ISearchFilterData> filterApplied ) { }

    public override ( string text, string cssClass, Action onClick, Func<Task>? onClickAsync ) TitleLinkButton() {
        return (
            text: I18n.Get( "SocialCreateClubLabel" ),
            cssClass: "create-club-button",
            onClick: null,
            onClickAsync: OpenCreateClubAsync
        );
    }

    private async Task OpenCreateClubAsync() {
        const RidersPortalAuthUrl authUrl = RidersPortalAuthUrl.SocialCreateClub;
        // Without an external browser the public page is shown as a QR code to open on another
        // device, with no sign-in URL requested.
        if ( !AppConfig.CanUseExternalBrowser ) {
            Uri publicUrl = urlProvider.GetPublicUrl( authUrl.ToPublic() );
            Screens.ShowUitkDialog( QRDialog.Create( QRDialogViewModelFactory.CreateFromStringUrl( publicUrl.ToString(), I18n.Get( "SocialCreateClubLabel" ) ) ), true );
            return;
        }

        try {
            UIUtils.OpenUrl( await urlProvider.GetAuthUrl( authUrl ) );
        }
        catch {
            UIUtils.OpenUrl( urlProvider.GetPublicUrl( authUrl.ToPublic() ) );
        }
    }
}
