/*
 * Builds links into the account portal from its configured base URL. Auth links are wrapped in a
 * login redirect that carries a token, and public links are not. Callers pick a static path
 * constant, and its params are forwarded to Get before the composer resolves it.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Http;

namespace Sydenor.Backend.Http.UrlProvider.AccountPortal
{
  #region AccountPortal

  public class AccountPortalUrlComposer : SydenorAuthUrlComposer
  {
    public sealed override Uri BaseUri { get; } = new Uri(Settings.AppConfig.Services.AccountPortalUrl);

    public AccountPortalUrlComposer(IHttpRequestManager requestManager, IOAuthTokenProvider tokenProvider) : base(
      requestManager, tokenProvider)
    {
    }

    public async Task<Uri> GetAuthUrl(AccountPortalAuthUrl targetUrl, params object[] urlParams)
    {
      return await GetAuthUrl(targetUrl.Get(urlParams));
    }

    public Uri GetPublicUrl(AccountPortalPublicUrl targetUrl, params object[] urlParams)
    {
      return GetPublicUrl(targetUrl.Get(urlParams));
    }

    protected override Uri BuildAuthUri(Uri target, string token)
    {
      var uriBuilder = new UriBuilder(BaseUri)
      {
        Path = "login",
        Query = $"redirectTo={Uri.EscapeDataString(target.ToString())}&token={token}"
      };

      return uriBuilder.Uri;
    }
  }

  public class AccountPortalAuthUrl : SydenorAuthUrl
  {
    /// <summary>
    /// Subscription is the same instance as Account, not a separate object with an equal path.
    /// </summary>
    public static readonly AccountPortalAuthUrl
      Account = new AccountPortalAuthUrl("/"),
      SubscriptionChangePlan = new AccountPortalAuthUrl("/membership/change-your-plan"),
      DeactivateAccount = new AccountPortalAuthUrl("/membership/privacy"),
      Subscription = Account,
      DailyPass = new AccountPortalAuthUrl("/membership/daily-pass/app"),
      ProfileCompletion = new AccountPortalAuthUrl("/signup/pre-plans");

    public AccountPortalAuthUrl(string url) : base(url)
    {
    }

    /// <summary>
    /// Keeps the same path string but retypes it as public, so it can be passed to GetPublicUrl
    /// instead of GetAuthUrl.
    /// </summary>
    public AccountPortalPublicUrl ToPublic()
    {
      return new AccountPortalPublicUrl(this.url);
    }
  }

  public class AccountPortalPublicUrl : SydenorPublicUrl
  {
    /// <summary>
    /// CreateProfile is the only public path with a {0} placeholder, so its email argument comes in
    /// through urlParams.
    /// </summary>
    public static readonly AccountPortalPublicUrl
      PasswordReset = new AccountPortalPublicUrl("/forgot-password"),
      Account = new AccountPortalPublicUrl("/"),
      LoyaltyProgramme = new AccountPortalPublicUrl("/membership/loyalty"),

      SignUp = new AccountPortalPublicUrl("/signup"),
      CreateProfile = new AccountPortalPublicUrl("/finish-setting-up-your-profile?email={0}");

    public AccountPortalPublicUrl(string url) : base(url)
    {
    }
  }

  #endregion
}
