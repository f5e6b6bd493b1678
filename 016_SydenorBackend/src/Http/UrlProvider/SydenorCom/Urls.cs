/*
 * Resolves public links on the main site from its configured base URL, without a request manager
 * or token provider.
 */
using System;

namespace Sydenor.Backend.Http.UrlProvider.SydenorCom
{
  public class SydenorComUrlComposer : SydenorUrlComposer
  {
    public sealed override Uri BaseUri { get; } = new Uri(Settings.AppConfig.Services.SydenorComUrl);

    public Uri GetPublicUrl(SydenorComPublicUrl targetUrl, params object[] urlParams)
    {
      return GetPublicUrl(targetUrl.Get(urlParams));
    }
  }

  public class SydenorComPublicUrl : SydenorPublicUrl
  {
    public static readonly SydenorComPublicUrl
      AboutUs = new SydenorComPublicUrl("/about-us");

    /// <summary>
    /// The constructor is private, so AboutUs is the only instance.
    /// </summary>
    private SydenorComPublicUrl(string value) : base(value)
    {
    }
  }
}
