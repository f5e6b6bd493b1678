/*
 * Triggers a ratebox availability check once the activity shown on a summary screen has finished
 * uploading. Each time an activity summary screen reaches the top of the stack, its local activity
 * id is stored. Upload status messages for that id in the Completed or Uploaded state then start
 * the check and clear the id. The constructor subscribes to the messenger and Dispose
 * unsubscribes, so an instance reacts to messages only between those two calls.
 */
namespace Sydenor.UI.Sys.User
{
    public class RateboxActivityUploadObserver : global::Caliburn.Micro.IHandle<Sydenor.UI.Common.ScreenSystem.TopScreenChanged>, global::Caliburn.Micro.IHandle, global::Caliburn.Micro.IHandle<Sydenor.Backend.Activity.Upload.ActivityUploadStatusMessage>, global::System.IDisposable
    {
        private readonly global::Caliburn.Micro.IEventAggregator messenger;
        private readonly global::Sydenor.Backend.Ratebox.RateboxManager rateboxManager;
        /// <summary>
        /// Guid.Empty means no activity is being tracked, and upload messages are ignored while it
        /// holds that value.
        /// </summary>
        private global::System.Guid currentLocalActivityId;

        public RateboxActivityUploadObserver(global::Caliburn.Micro.IEventAggregator messenger, global::Sydenor.Backend.Ratebox.RateboxManager rateboxManager)
        {
            this.messenger = messenger;
            this.rateboxManager = rateboxManager;
            global::Caliburn.Micro.EventAggregatorExtensions.Subscribe(messenger, this);
        }

        public void Handle(Sydenor.UI.Common.ScreenSystem.TopScreenChanged message)
        {
            if (message.Screen is global::Sydenor.UI.UIToolkit.ActivitySummary.ActivitySummaryScreen summaryScreen)
            {
                // Only a summary screen overwrites the id. Other screens leave it in place, so an
                // upload that finishes after the user navigates away still triggers the check.
                currentLocalActivityId = summaryScreen.Controller.ActivityLocalId;
            }
        }

        public void Handle(Sydenor.Backend.Activity.Upload.ActivityUploadStatusMessage message)
        {
            if (currentLocalActivityId == global::System.Guid.Empty)
            {
                return;
            }

            if (message.ActivityLocalId != currentLocalActivityId)
            {
                return;
            }

            if (message.State == global::Sydenor.Backend.Activity.ActivityUploadState.Completed || message.State == global::Sydenor.Backend.Activity.ActivityUploadState.Uploaded)
            {
                // The check is started without being awaited and gets no cancellation token.
                global::PeldaRia.Utils.Threading.SafeAsyncCallExtension.AsyncCall(rateboxManager.CheckForAvailabilityAsync(default(global::System.Threading.CancellationToken)));
                // Clearing the id makes the check run once per tracked activity, even if both
                // Completed and Uploaded arrive for it.
                currentLocalActivityId = global::System.Guid.Empty;
            }
        }

        public void Dispose()
        {
            messenger.Unsubscribe(this);
        }
    }
}
