/*
 * Builds a new SimpleUitkDialog on each call and picks its layout by platform. On tvOS or in the
 * editor it has a title and one confirm button with no action. Elsewhere it has a plain later
 * button and a highlighted update button.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using PeldaRia.Common;

namespace Sydenor.UI.UIToolkit.Login
{
    public static class ForceUpdateRequiredDialog
    {
        public static SimpleUitkDialog Create()
        {
            if (Platform.IsTvOs || Platform.IsEditor)
            {
                // Managed by os
                return new SimpleUitkDialog(I18n.Get("ForceUpdateRequiredDialogTitleTVOS"), null,
                       new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default,
                           I18n.Get("ForceUpdateRequiredDialogConfirmButton"), null));
            }

            // The later button has no action, and the highlighted update button calls
            // OpenUpdateScreenOrStore on the UIController instance.
            return new SimpleUitkDialog(I18n.Get("ForceUpdateRequiredDialogTitle"), null,
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default,
                    I18n.General.Get("laterButton"), null),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Highlight,
                    I18n.General.Get("updateButton"), UIController.Instance.OpenUpdateScreenOrStore));
        }
    }
}
