/*
 * Downloads translations from the CDN on a clock schedule and writes them into storage, where
 * I18nResourceReader looks first. Each file's locales are saved as flat JSON: the default language
 * under the root I18n folder and the others under I18n/<code>. Bundles read these files the next
 * time they load, which I18nBundle does after a language change. Success publishes
 * TranslationsUpdateFinishedMessage; failure asks the scheduler to retry after the same period.
 */
namespace Sydenor.Backend.Translation {
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Caliburn.Micro;
    using PeldaRia.ThirdParty.SystemTextJson;
    using Sydenor.Http;
    using Sydenor.Http.Core;
    using Refreshing;
    using Storage;
    using Utils;

    public class I18nUpdateManager : IRefreshable {
        /// <summary>
        /// 6 * 60 * 60 = 21600 seconds, used as the repeat interval and as the retry delay after a
        /// failure.
        /// </summary>
        private const int RefreshRepeatSeconds =  6 * 60 * 60; // Every 6 hours
        private readonly IStorageManager storageManager;
        private readonly IEventAggregator messenger;
        private readonly IHttpRequestManager requestManager;
        private readonly SchedulePolicyAsync simpleScheduler;

        public I18nUpdateManager(IStorageManager storageManager, IEventAggregator messenger, IHttpRequestManager requestManager) {
            this.storageManager = storageManager ?? throw new ArgumentNullException(nameof(storageManager));
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            this.requestManager = requestManager ?? throw new ArgumentNullException(nameof(requestManager));
            
            this.simpleScheduler = SchedulePolicyFactory.ClockSchedulePolicyAsync(RefreshRepeatSeconds, UpdateTranslationsAsync);
        }

        async Task IRefreshable.RefreshAsync() {
            // Runs the update only when the scheduler reports it due, so frequent refresh calls do
            // not refetch.
            await simpleScheduler.RunIfScheduled();
        }

        /// <summary>
        /// Download all translations and store them to file system storage. We assume that the translations will be up to date last session ones since we are
        /// downloading them with each start-up.
        /// </summary>
        public async Task<ScheduledActionResult> UpdateTranslationsAsync(CancellationToken token) {
            var operation = new TranslationsCdnOperation(token);

            try {
                var translationsData = await operation.SendAsync(requestManager, QueueId.ServiceRequests);

                foreach (var translationData in translationsData) {
                    Process(translationData, I18n.Instance.DefaultLang);
                }

                this.messenger.PublishOnCurrentThread(new TranslationsUpdateFinishedMessage());

                return ScheduledActionResultFactory.Successful;
            } catch (Exception) {
                return ScheduledActionResultFactory.FailedWithCustomSchedule(RefreshRepeatSeconds);
            }
        }

        private void Process(LocalazyTranslationData translationData, string defaultLang) {
            var fileName = translationData.FileName;

            foreach (var localeData in translationData.Locales) {
                // The default language maps to an empty code so its files land in the root folder
                // that LoadDefault reads. A fileName of "General.json" saves to I18n/General for
                // "en" and to I18n/cs/General for "cs".
                var lang = localeData.TwoLetterCodeIso == defaultLang ? string.Empty : localeData.TwoLetterCodeIso;
                
                var relativeLangPath = I18nResourceReader.BuildRelativeLangPath(lang);
                // Null or empty content writes nothing and leaves any earlier file for that locale
                // in place.
                if (localeData.Content == null || localeData.Content.Count <= 0) {
                    continue;
                }
                
                var path = Path.Combine(relativeLangPath, Path.GetFileNameWithoutExtension(fileName));
                this.storageManager.SaveString(path, localeData.Content.ToJSON());
            }
        }
    }
}
