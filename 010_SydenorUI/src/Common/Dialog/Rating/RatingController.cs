/*
 * Handles the actions of the rating dialogs. Each action closes the dialog through the app command
 * dispatcher. A top rating is sent at once and opens the about screen through a deep link. Lower
 * ratings go on to the feedback dialog, which sends them later through SendRatingWithFeedback or
 * SendRating.
 */
using Caliburn.Micro;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.Ratebox;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Screens;
using System;

namespace Sydenor.UI.Common.Dialog.Rating
{
    public class RatingController : AppScreenController
    {
        private RateboxManager rateboxManager;
        private DeepLinkProcessor deepLinkProcessor;

        private const int MaxRating = 5;

        // Awake is called when the script instance is being loaded.
        protected override void Awake()
        {
            base.Awake();
            // Both services are resolved once from the Caliburn.Micro container, so this component
            // must be awake before any action runs.
            rateboxManager = IoC.Get<RateboxManager>();
            deepLinkProcessor = IoC.Get<DeepLinkProcessor>();
        }

        public void Close(Design3Dialog dialog)
        {
            UIController.Instance.AppCommandDispatcher.Dispatch(new HideDialogCommand(dialog));
        }

        public void NotNow(Design3Dialog dialog)
        {
            // Records the refusal and sends no rating.
            rateboxManager.DeclineRating();
            Close(dialog);
        }

        public void ShowFeedback(Design3Dialog dialog, int rating)
        {
            // The stars dialog is hidden before the next step opens another dialog or screen.
            Close(dialog);
            // Only 5 counts as a top rating. A lower rating is not sent here, because the feedback
            // dialog sends it along with or without text.
            if (rating == MaxRating)
            {
                rateboxManager.SendRating(rating);
                const string scheme = "com.sydenor";
                const string host = "show-about-app";
                const string query = "animate-rate-button=1";
                // Builds the link from the scheme, host and query constants above and passes false
                // as the second argument to ProcessDeepLink.
                var link = $"{scheme}://{host}?{query}";
                deepLinkProcessor.ProcessDeepLink(new Uri(link), false);
            }
            else
            {
                RatingDialogFactory.ShowFeedbackDialog(rating);
            }
        }

        public void SendRatingWithFeedback(Design3Dialog dialog, int rating, string feedback)
        {
            rateboxManager.SendRating(rating, feedback);
            Close(dialog);
            RatingDialogFactory.ShowFinishDialog();
        }

        public void SendRating(Design3Dialog dialog, int rating)
        {
            rateboxManager.SendRating(rating);
            Close(dialog);
        }
    }
}
