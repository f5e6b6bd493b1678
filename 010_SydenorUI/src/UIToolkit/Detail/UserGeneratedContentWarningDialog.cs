/*
 * Shows a warning dialog about user-generated content, which closes either from its continue
 * button or on escape. Both paths go through HideDialog, which saves first and then closes. If the
 * toggle is checked, a remote user setting flag is stored before the dialog closes.
 */
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class UserGeneratedContentWarningDialog : UitkDialog
    {
        private readonly Toggle dontShowAgainToggle;
        private readonly IUserSettingsManager userSettingsManager;

        public UserGeneratedContentWarningDialog()
        {
            // The layout is looked up by this dialog's type and cloned once. The getter-only Root
            // therefore keeps this tree.
            Root = UitkScreensManager.Instance.GetDialogAsset<UserGeneratedContentWarningDialog>().CloneTree();

            dontShowAgainToggle = Root.AssertQ<Toggle>("Toggle");
            Root.AssertQ<Button>("ContinueButton").Clicked(HideDialog);
            // The settings manager is resolved through the IoC container.
            userSettingsManager = Caliburn.Micro.IoC.Get<IUserSettingsManager>();
        }

        public sealed override VisualElement Root { get; }

        public override void OnEscape()
        {
            HideDialog();
        }

        private void HideDialog()
        {
            TrySaveValue();
            Close();
        }

        private void TrySaveValue()
        {
            // An unchecked toggle saves nothing, so the dialog may show again.
            if (!dontShowAgainToggle.value) return;

            // If no settings manager was resolved, the null-conditional call skips saving and the
            // dialog still closes.
            userSettingsManager?.SaveRemoteSettings(s => s.SetFlag("user-generated-content-warning", true));
        }
    }
}
