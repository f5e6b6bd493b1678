/*
 * Defines the HTTP operation that downloads a JSON version manifest from the CDN, plus the classes
 * that manifest is deserialized into, with one entry per platform.
 */
using System;
using System.Net.Http;
using System.Threading;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Settings;
using Sydenor.Http.Retry;

namespace Sydenor.Backend.Updater.Api
{
    public class AppVersionInfoCdnOperation : BaseCdnOperation<CdnVersionInfoResult>
    {
        /// <summary>
        /// Resolved against CdnUrl with the Uri(Uri, string) constructor, so if CdnUrl has a path
        /// without a trailing slash, its last segment is replaced by this file name.
        /// </summary>
        private const string VersionInfoRelativePath = "app-versions.json";

        /// <summary>
        /// The whole response body is read before the operation completes, and the request uses a
        /// constant-delay retry policy built from the values 3 and 1. The optional token goes to
        /// the base class.
        /// </summary>
        public AppVersionInfoCdnOperation(CancellationToken ct = default)
            : base(uri: new Uri(new Uri(AppConfig.Services.CdnUrl), VersionInfoRelativePath),
                completionOption: HttpCompletionOption.ResponseContentRead,
                retryPolicy: new RetryHttpRequestAsyncPolicy.Builder().WithConstDelay(3, 1).Build(),
                cancellationToken: ct)
        {
        }
    }

    /// <summary>
    /// JSON keys are lowercase platform names, and the macos key fills Osx. A platform absent from
    /// the manifest leaves its property null.
    /// </summary>
    public class CdnVersionInfoResult
    {
        [System.Text.Json.Serialization.JsonPropertyName("ios")]
        public CdnVersionInfo IOs { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("windows")]
        public CdnVersionInfo Windows { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("tvos")]
        public CdnVersionInfo TvOs { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("android")]
        public CdnVersionInfo Android { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("macos")]
        public CdnVersionInfo Osx { get; set; }
    }

    /// <summary>
    /// Version values stay as raw strings with no parsing here; each release-notes key maps to a
    /// list of note lines.
    /// </summary>
    public class CdnVersionInfo
    {
        [System.Text.Json.Serialization.JsonPropertyName("latest_version")]
        public string LatestVersion { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("minimal_version")]
        public string MinimalVersion { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("install_url")]
        public string InstallUrl { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("release_notes")]
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> ReleaseNotes { get; set; }
    }
}
