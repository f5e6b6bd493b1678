/*
 * Tracks whether the rating popup may be shown. It fetches the status once from the BFF ratebox
 * client, then updates it locally when the player declines, rates or is blocked for the day.
 * CheckForAvailabilityAsync must run before CanShow can return true, because the status starts at
 * CheckAvailability. Rating posts are started without awaiting and their failures are only logged,
 * so the local status changes even if the post fails.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.FeatureFlags;
using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Ratebox
{
    public class RateboxManager
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private readonly IBffRateBoxClient rateboxClient;
        private readonly IFeatureFlagManager featureManager;

        /// <summary>
        /// Only while this is CheckAvailability does CheckForAvailabilityAsync query the server.
        /// Once any other status is stored, later checks return without a request.
        /// </summary>
        private RateboxInfoStatus infoStatus = RateboxInfoStatus.CheckAvailability;

        public RateboxManager(IBffRateBoxClient rateboxClient, IFeatureFlagManager featureManager)
        {
            this.rateboxClient = rateboxClient ?? throw new ArgumentNullException(nameof(rateboxClient));
            this.featureManager = featureManager ?? throw new ArgumentNullException(nameof(featureManager));
        }

        public async Task CheckForAvailabilityAsync(CancellationToken ct = default)
        {
            // Only mobile builds and the editor query the server. Elsewhere the status stays
            // CheckAvailability, so CanShow returns false.
            if (!Platform.IsMobile && !Platform.IsEditor)
            {
                return;
            }
            
            if (infoStatus != RateboxInfoStatus.CheckAvailability)
            {
                return;
            }
            
            try
            {
                // If the request throws, the status stays CheckAvailability, so the next call
                // tries again.
                infoStatus = (await rateboxClient.GetRateBoxInfo(ct)).Status;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Get Ratebox info request failed, cause: {Cause}", ex.Message);
            }
        }

        public bool CanShow()
        {
            return infoStatus == RateboxInfoStatus.CanShow;
        }

        public void DeclineRating()
        {
            // The status is set before the post is sent, so CanShow turns false at once whatever
            // the post's outcome.
            infoStatus = RateboxInfoStatus.Declined;

            var body = new RateBoxRatingRequestBody
            {
                NotNow = true
            };

            // Started without awaiting. TrySendInternalRatingAsync catches and logs its own
            // errors, so nothing is thrown back to the caller.
            TrySendInternalRatingAsync(body).AsyncCall();
        }

        public void SendRating(int rating, string feedbackText = null)
        {
            // Storing Rated makes CanShow false and stops later availability checks from querying
            // the server.
            infoStatus = RateboxInfoStatus.Rated;

            var body = new RateBoxRatingRequestBody
            {
                Rating = rating,
                Feedback = feedbackText
            };

            TrySendInternalRatingAsync(body).AsyncCall();
        }
        
        /// <summary>
        /// Disables showing the Ratebox popup to the player on the current day
        /// It will NOT register an explicit rating feedback from the player
        /// </summary>
        public void DisallowShow()
        {
            // Reuses the Rated status without posting anything, so the server gets no rating or
            // decline.
            infoStatus = RateboxInfoStatus.Rated;
        }

        /// <summary>
        /// Returns false after logging a warning on any exception. Both callers in this class
        /// ignore the result.
        /// </summary>
        private async Task<bool> TrySendInternalRatingAsync(RateBoxRatingRequestBody ratingBody)
        {
            try
            {
                await rateboxClient.RateBoxRating(ratingBody);
                return true;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Post Ratebox rating request failed, cause: {Cause}", ex.Message);
                return false;
            }
        }
    }
}
