/*
 * Static helpers for the social report flow: an input dialog for report details, a confirmation
 * dialog after success, and an error toast on failure. Texts are looked up through I18n, and both
 * dialogs are shown through Screens.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Toasts;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Social
{
    public static class SocialReportingUtils
    {
        public static void ShowReportDialog(string title, string description, string actionButtonText,
            System.Action<string> buttonAction)
        {
            // The text entered into the field is handed to buttonAction as its string argument on
            // confirm, capped at 500 characters.
            var dialog = new InputFieldDialog(
                titleText: title,
                descriptionText: description,
                confirmButtonText: actionButtonText,
                confirmAction: buttonAction)
            {
                FilterCharacters = false,
                InputFieldContainer =
                {
                    PlaceholderText = I18n.Get("SocialReportAddMoreDetailsPlaceholder"),
                    MaxLength = 500
                }
            };

            Screens.ShowUitkDialog(dialog);
        }

        public static void ShowSuccessfulReportDialog()
        {
            // The dialog has one alternative-styled button with an upper-cased close label and no
            // action.
            var dialog = new SimpleUitkDialog(
                title: I18n.Get("SocialReportSuccessfulTitle"),
                text: I18n.Get("SocialReportSuccessfulDescription"),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Alternative,
                    I18n.Get("SocialCloseButton").ToUpper(), null, true));
            // The sprite is loaded from Resources by path and forced to 320 by 320 pixels.
            dialog.SetImage(Resources.Load<Sprite>("Images/Rating/heart_icon"));
            dialog.SetImageSize(320, 320, LengthUnit.Pixel);
            
            Screens.ShowUitkDialog(dialog);
        }

        public static void ShowReportErrorToastMessage()
        {
            new Toast(I18n.Get("SocialReportFailedToast"), ToastStyle.Error).Show();
        }
    }
}
