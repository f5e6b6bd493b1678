/*
 * Creates each rating dialog fresh with UIRect.Create and shows it by sending a ShowDialogCommand
 * to the app dispatcher.
 */
using Caliburn.Micro;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.UI;

namespace Sydenor.UI.Common.Dialog.Rating
{
    public static class RatingDialogFactory
    {
        public static void ShowRatingStarsDialog()
        {
            var dialog = UIRect.Create<RatingStarsDialog>();
            Show(dialog);
        }

        public static void ShowFeedbackDialog(int rating)
        {
            var dialog = UIRect.Create<RatingFeedbackDialog>();
            // Rating is read only when a button of the feedback dialog is clicked, so setting it
            // here is enough for it to be sent.
            dialog.Rating = rating;
            Show(dialog);
        }

        public static void ShowFinishDialog()
        {
            var dialog = UIRect.Create<RatingFinishDialog>();
            Show(dialog);
        }

        private static void Show(Design3Dialog dialog)
        {
            UIController.Instance.AppCommandDispatcher.Dispatch(new ShowDialogCommand(dialog));
        }
    }
}
