using System;
using System.Threading.Tasks;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Auth.Api;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Backend.Auth.Model;
using Sydenor.Http;
using Sydenor.Http.Core;


namespace Sydenor.Backend.Http.UrlProvider
{
	public abstract class SydenorUrlComposer
	{
		public abstract Uri BaseUri { get; }
		/// <summary>
		/// The target is relative, so it resolves against BaseUri, keeping or replacing the last
		/// path segment as URI rules require.
		/// </summary>
		public string GetPrettyUrl(SydenorUrl targetUri) => new Uri(BaseUri, new Uri(targetUri.Get(), UriKind.Relative)).ToString();
		public Uri GetPublicUrl(string targetUri) => new(BaseUri, new Uri(targetUri, UriKind.Relative));
	}

	public abstract class SydenorAuthUrlComposer : SydenorUrlComposer
	{
		private readonly IHttpRequestManager requestManager;
		private readonly IOAuthTokenProvider tokenProvider;

		protected SydenorAuthUrlComposer(IHttpRequestManager requestManager, IOAuthTokenProvider tokenProvider)
		{
			this.requestManager = requestManager ?? throw new ArgumentNullException(nameof(requestManager));
			this.tokenProvider = tokenProvider ?? throw new ArgumentNullException(nameof(tokenProvider));
		}

		/// <summary>
		/// Needs a signed-in user token; GetAuthUrl throws otherwise.
		/// </summary>
		public bool CanProvideAuthenticatedUrl { get => tokenProvider.HasUserToken; }

		public async Task<Uri> GetAuthUrl(string targetUri)
		{
			if (!CanProvideAuthenticatedUrl) throw new InvalidOperationException("Authenticated URL can not be provide.Firebase access token is not available");
			var target = new Uri(targetUri, UriKind.Relative);
			// A fresh custom token is fetched for each link over the auth queue.
			var tokenResponse = await new GetCustomTokenOperation(default).SendAsync(requestManager, QueueId.Main);
			if (string.IsNullOrEmpty(tokenResponse?.Token)) throw new ArgumentNullException("token", "Custom token is null or empty.");
			return BuildAuthUri(target, tokenResponse.Token);
		}

		protected abstract Uri BuildAuthUri(Uri target, string token);
	}

	public abstract class SydenorUrl
	{
		protected readonly string url;
		protected SydenorUrl(string url) => this.url = url;
		/// <summary>
		/// url is a composite format string; the params fill placeholders such as {0}, and too few
		/// params throw FormatException.
		/// </summary>
		public string Get(params object[] urlParams) => string.Format(url, urlParams);
	}

	public abstract class SydenorPublicUrl: SydenorUrl
	{
		protected SydenorPublicUrl(string url)
			: base(url)
		{}
	}
	public abstract class SydenorAuthUrl: SydenorUrl
	{
		protected SydenorAuthUrl(string url)
			: base(url)
		{ }
	}
}
