/*
 * Shows a pop-up built from a PopUpViewModel. The constructor instantiates the dialog asset, fills
 * in the title, subtitle and image, and shows each action button only when the model defines it.
 * Clicking a button awaits its action through RunAction, which closes the dialog on success or
 * shows an error toast otherwise. Escape and closing both report a close event for the
 * notification id to the analytics manager.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Translation;
using Sydenor.UI.Notification.PopUp;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Toasts;
using UnityEngine.UIElements;
using static PeldaRia.Utils.Threading.SafeAsyncCallExtension;

namespace Sydenor.UI.UIToolkit.Notifications
{
    public class NotificationPopupDialog : UitkDialog
    {
        public override VisualElement Root { get; }

        private readonly RemoteImage image;
        private readonly Label titleLabel;
        private readonly Label messageLabel;
        private readonly Button primaryButton;
        private readonly Button secondaryButton;
        private readonly string notificationId;

        public NotificationPopupDialog(PopUpViewModel viewModel)
        {
            // A null model throws at once, before the asset is instantiated.
            if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));

            Root = UitkScreensManager.Instance.GetDialogAsset<NotificationPopupDialog>().Instantiate();
            
            image = Root.AssertQ<RemoteImage>("Image");
            titleLabel = Root.AssertQ<Label>("Title");
            messageLabel = Root.AssertQ<Label>("Message");
            primaryButton = Root.AssertQ<Button>("PrimaryButton");
            secondaryButton = Root.AssertQ<Button>("SecondaryButton");
            notificationId = viewModel.NotificationId;

            titleLabel.text = viewModel.Title;
            messageLabel.SetTextOrHide(viewModel.SubTitle);
            image.Url = viewModel.ImageUrl;
            // The URL is always assigned, but the image is shown only when the URL is neither null
            // nor empty.
            image.SetDisplay(!string.IsNullOrEmpty(viewModel.ImageUrl));
            if (viewModel.PrimaryButton != null)
            {
                primaryButton.SetDisplay(true);
                primaryButton.text = viewModel.PrimaryButton.Text.ToUpper();
                // The click's analytic name joins the notification id and the button's impression,
                // as in notificationPopUp/{id}/{impression}.
                primaryButton.AsyncClicked(async () => await RunAction(viewModel.PrimaryButton.Action),
                    $"notificationPopUp/{notificationId}/{viewModel.PrimaryButton.Impression}");
            }
            else
            {
                primaryButton.SetDisplay(false);
            }

            if (viewModel.SecondaryButton != null)
            {
                secondaryButton.SetDisplay(true);
                secondaryButton.text = viewModel.SecondaryButton.Text.ToUpper();
                secondaryButton.AsyncClicked(async () => await RunAction(viewModel.SecondaryButton.Action),
                    $"notificationPopUp/{notificationId}/{viewModel.SecondaryButton.Impression}");
            }
            else
            {
                secondaryButton.SetDisplay(false);
            }
        }

        /// <summary>
        /// A null action counts as success, so a button without one just closes the dialog. A false
        /// result keeps the dialog open and shows a generic error toast.
        /// </summary>
        private async Task RunAction(Func<Task<bool>> action)
        {
            var success = action == null || await action();
            if (success)
            {
                Close();
            }
            else
            {
                new Toast(I18n.Get("OopsGeneralErrorMessage"), UI.Common.Styles.ToastStyle.Error).Show();
            }
        }

        public override void OnEscape()
        {
            FireClosedAnalytics();
            Close();
        }

        public override void OnClose()
        {
            FireClosedAnalytics();
            base.OnClose();
        }

        private void FireClosedAnalytics()
        {
            // The owning screen is found from the panel that Root is attached to. The event is
            // started with AsyncCall rather than awaited, so closing does not wait for it.
            var screen = UitkScreen.GetScreen(Root.panel);
            IoC.Get<IUiAnalyticsManager>()
                .FireAnalytics("notificationPopUp/" + notificationId + "/close", "notificationPopUp/" + notificationId + "/close",
                    screen)
                .AsyncCall();
        }
    }
}
