/*
 * Loads the user's terms-of-service consent status once at data init and answers whether the terms
 * must be shown. Load failures, including cancellation, are logged and treated as up to date.
 * GiveConsent marks the status up to date locally, then confirms the latest effective term id with
 * the server.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Requests;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.Tos
{
    public class TosManager : IUserDataLoader
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IBffTermsOfServiceClient client;

        private TosStatus status;
        private int latestEffectiveTermId;

        public bool WaitForDataInit => true;

        public TosManager(IBffTermsOfServiceClient client)
        {
            this.client = client ?? throw new ArgumentNullException(nameof(client));
        }

        public async Task DataInit(CancellationToken ct)
        {
            try
            {
                var consentOverview = await this.client.ConsentOverview(ct).ConfigureAwait(false);
                this.status = consentOverview.Status;
                this.latestEffectiveTermId = consentOverview.LatestEffectiveTermId;
            }
            catch (Exception e)
            {
                // Cancellation is logged at Info, every other failure at Warn.
                Log.Log(e is OperationCanceledException ? LogLevel.Info : LogLevel.Warn,
                    e, "Mandatory data cannot be loaded, cause: {Cause}", e.Message);

                this.status = TosStatus.UpToDate;
            }
        }

        public bool ShouldShowTos()
        {
            // New and UpdateRequested both require showing the terms; IsExpired picks out only
            // UpdateRequested.
            return this.status == TosStatus.New || this.status == TosStatus.UpdateRequested;
        }

        public bool IsExpired()
        {
            return this.status == TosStatus.UpdateRequested;
        }

        public async Task GiveConsent(CancellationToken ct = default)
        {
            // Set before the request, so if ConfirmConsent fails the status still reads up to date
            // and the exception goes to the caller.
            this.status = TosStatus.UpToDate;

            // If DataInit failed, latestEffectiveTermId still holds its default of 0.
            var request = new ConfirmConsentRequestBody
            {
                TermId = this.latestEffectiveTermId
            };

            await this.client.ConfirmConsent(request, ct).ConfigureAwait(false);
        }
    }
}
