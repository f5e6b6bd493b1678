/*
 * Fetches the list of translation files from app-localization/translations.json under the
 * configured CDN base, reading the full response before completing.
 */
namespace Sydenor.Backend.Translation {
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using Sydenor.Backend.Http.RequestManager;
    using Sydenor.Backend.Settings;

    public class TranslationsCdnOperation : BaseCdnOperation<List<LocalazyTranslationData>> {
        private const string RelativePath = "app-localization/translations.json";
        /// <summary>
        /// Resolving a relative Uri replaces the last path segment of CdnUrl unless that base ends
        /// with a slash.
        /// </summary>
        public TranslationsCdnOperation(CancellationToken cancellationToken = default(CancellationToken)) 
            : base(new Uri(new Uri(AppConfig.Services.CdnUrl), RelativePath), HttpCompletionOption.ResponseContentRead, null, cancellationToken) {}
    }
}
