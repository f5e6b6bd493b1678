/*
 * Asks for text input and closes with the entered text on confirm, or without it on cancel; arrow
 * navigation links the input field, the two buttons and the close button.
 */
using JetBrains.Annotations;
using NLog;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Logging;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class PasswordDialog : UitkDialog
    {
        private readonly TextFieldContainer inputFieldContainer;
        private readonly Button confirmButton;
        private readonly Button cancelButton;

        public override VisualElement Root { get; }

        public PasswordDialog() {
            Root = UitkScreensManager.Instance.GetDialogAsset<PasswordDialog>().Instantiate();

            inputFieldContainer = new TextFieldContainer(Root.AssertQ("InputFieldContainer"));
            confirmButton = Root.Q<Button>("ConfirmButton");
            cancelButton = Root.Q<Button>("CancelButton");
            confirmButton.Clicked(() => Close(inputFieldContainer.Text));
            cancelButton.Clicked(Close);

            // Called only after the field and both buttons are assigned.
            ReScan();
        }

        protected override void SetUpNavigation(INavigationSetup navigation) {
            var closeButton = CloseButton;
            // Focus starts on the input field, which sits between the close button above and
            // confirm below; confirm and cancel link left and right, each leading back up to the
            // field.
            navigation.Default = inputFieldContainer;

            inputFieldContainer.Root.Navigation(navigation).Down(confirmButton).Up(closeButton);
            confirmButton.Navigation(navigation).Right(cancelButton).Up(inputFieldContainer);
            cancelButton.Navigation(navigation).Left(confirmButton).Up(inputFieldContainer);

            // CloseButton may be null, in which case only its own downward link is skipped.
            closeButton?.Navigation(navigation).Down(inputFieldContainer);
        }
    }
}
