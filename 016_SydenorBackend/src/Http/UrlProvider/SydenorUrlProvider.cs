/*
 * Routes typed URL descriptors to one of three composers by matching their runtime type. Auth URLs
 * go asynchronously to the riders or account portal composer, and public URLs can go to any of the
 * three. Pretty URLs go to whichever composer matches the public or auth descriptor.
 * EnrichUrlWithAuth works the other way round: it maps a plain Uri back to a descriptor by host
 * and issues it again as an auth URL. Any type or host outside these cases throws
 * ArgumentOutOfRangeException.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Http.UrlProvider.SydenorCom;

namespace Sydenor.Backend.Http.UrlProvider
{
  /// <summary>
  /// Provides access to all portal urls - builds the urls based on predefined paths
  /// </summary>
  [JetBrains.Annotations.UsedImplicitly]
  public class SydenorUrlProvider
  {
    private readonly RidersPortalUrlComposer ridersPortalUrlComposer;
    private readonly SydenorComUrlComposer sydenorComUrlComposer;
    private readonly AccountPortalUrlComposer accountPortalUrlComposer;

    /// <summary>
    /// All three composers are required; a null one throws during construction.
    /// </summary>
    public SydenorUrlProvider(SydenorComUrlComposer sydenorComUrlComposer, RidersPortalUrlComposer ridersPortalUrlComposer, AccountPortalUrlComposer accountPortalUrlComposer)
    {
      this.ridersPortalUrlComposer = ridersPortalUrlComposer ?? throw new ArgumentNullException(nameof(ridersPortalUrlComposer), "The URL composer cannot be null!");
      this.sydenorComUrlComposer = sydenorComUrlComposer ?? throw new ArgumentNullException(nameof(sydenorComUrlComposer), "The URL composer cannot be null!");
      this.accountPortalUrlComposer = accountPortalUrlComposer ?? throw new ArgumentNullException(nameof(accountPortalUrlComposer), "The URL composer cannot be null!");
    }

    /// <summary>
    /// Only riders and account portal auth types are handled; SydenorComUrlComposer is never asked
    /// for an auth URL.
    /// </summary>
    public async Task<Uri> GetAuthUrl(SydenorAuthUrl targetUrl, params object[] urlParams)
    {
      switch (targetUrl)
      {
        case RidersPortalAuthUrl ridersPortalAuthUrl:
          return await ridersPortalUrlComposer.GetAuthUrl(ridersPortalAuthUrl, urlParams);

        case AccountPortalAuthUrl accountPortalAuthUrl:
          return await accountPortalUrlComposer.GetAuthUrl(accountPortalAuthUrl, urlParams);

        default:
          throw new ArgumentOutOfRangeException(nameof(targetUrl), "This predefined URI is not supported!");
      }
    }

    public Uri GetPublicUrl(SydenorPublicUrl targetUrl, params object[] urlParams)
    {
      switch (targetUrl)
      {
        case SydenorComPublicUrl sydenorComPublicUrl:
          return sydenorComUrlComposer.GetPublicUrl(sydenorComPublicUrl, urlParams);

        case RidersPortalPublicUrl ridersPortalPublicUrl:
          return ridersPortalUrlComposer.GetPublicUrl(ridersPortalPublicUrl, urlParams);

        case AccountPortalPublicUrl accountPortalPublicUrl:
          return accountPortalUrlComposer.GetPublicUrl(accountPortalPublicUrl, urlParams);

        default:
          throw new ArgumentOutOfRangeException(nameof(targetUrl), "This predefined URI is not supported!");
      }
    }

    /// <summary>
    /// Dispatch is by runtime type, so a subclass of a listed descriptor type matches the first
    /// case it fits.
    /// </summary>
    public string GetPrettyUrl(SydenorUrl targetUrl)
    {
      switch (targetUrl)
      {
        case SydenorComPublicUrl sydenorComPublicUrl:
          return sydenorComUrlComposer.GetPrettyUrl(sydenorComPublicUrl);

        case RidersPortalAuthUrl ridersPortalAuthUrl:
          return ridersPortalUrlComposer.GetPrettyUrl(ridersPortalAuthUrl);

        case RidersPortalPublicUrl ridersPortalPublicUrl:
          return ridersPortalUrlComposer.GetPrettyUrl(ridersPortalPublicUrl);

        case AccountPortalAuthUrl accountPortalAuthUrl:
          return accountPortalUrlComposer.GetPrettyUrl(accountPortalAuthUrl);

        case AccountPortalPublicUrl accountPortalPublicUrl:
          return accountPortalUrlComposer.GetPrettyUrl(accountPortalPublicUrl);

        default:
          throw new ArgumentOutOfRangeException(nameof(targetUrl), "This predefined URI is not supported!");
      }
    }

    /// <summary>
    /// For example, a Uri whose host equals the riders portal base host becomes a
    /// RidersPortalAuthUrl built from its path and query, then goes through GetAuthUrl. A host
    /// matching the SydenorCom composer is returned unchanged. Matching compares Host only, so
    /// scheme and port are ignored.
    /// </summary>
    public async Task<Uri> EnrichUrlWithAuth(Uri targetUrl)
    {
      var host = targetUrl.Host;

      SydenorAuthUrl authUrl;

      if (host == sydenorComUrlComposer.BaseUri.Host)
      {
        authUrl = null;
      }
      else if (host == ridersPortalUrlComposer.BaseUri.Host)
      {
        authUrl = new RidersPortalAuthUrl(targetUrl.PathAndQuery);
      }
      else if (host == accountPortalUrlComposer.BaseUri.Host)
      {
        authUrl = new AccountPortalAuthUrl(targetUrl.PathAndQuery);
      }
      else
      {
        throw new ArgumentOutOfRangeException(nameof(targetUrl), "This domain is not supported!");
      }

      // No urlParams are passed; any query string travels inside the path string.
      return authUrl != null ? await GetAuthUrl(authUrl) : targetUrl;
    }
  }
}
