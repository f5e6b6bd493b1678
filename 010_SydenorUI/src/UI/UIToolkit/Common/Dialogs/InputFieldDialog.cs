/*
 * Modal text-entry dialog with a title, a description, a text field, and confirm and cancel
 * buttons. While FilterCharacters is on, a key handler blocks typed characters outside ASCII
 * letters, digits and space. Confirm strips such characters again, trims the text, passes it to
 * the callback and closes the dialog. SetUpNavigation links the field and the buttons for
 * directional navigation, with cancel as the default focus.
 */
using System;
using System.Text.RegularExpressions;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace UI.UIToolkit.Common.Dialogs
{
    public class InputFieldDialog : UitkDialog
    {
        /// <summary>
        /// Matches runs of any characters other than ASCII letters, digits and space. Replacing
        /// them turns "Ab-c_1" into "Abc1".
        /// </summary>
        private static readonly Regex DisallowedChars = new Regex("[^a-zA-Z0-9 ]+");
        
        private readonly Label titleLabel; 
        private readonly Label descriptionLabel;
        private readonly Button confirmButton;
        private readonly Button cancelButton;
        private readonly Action<string> confirmAction;

        /// <summary>
        /// Read at each key press and at confirm time, so changing it after construction affects
        /// both the typing filter and the final text.
        /// </summary>
        public bool FilterCharacters { get; set; } = true; 
        
        public override VisualElement Root { get; }
        public TextFieldContainer InputFieldContainer { get; }
        
        public InputFieldDialog(string titleText, string descriptionText, string confirmButtonText, Action<string> confirmAction)
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<InputFieldDialog>().Instantiate();
            
            titleLabel = Root.Q<Label>("TitleLabel");
            descriptionLabel = Root.Q<Label>("DescriptionLabel");
            InputFieldContainer = new TextFieldContainer(Root.AssertQ("InputFieldContainer"));
            confirmButton = Root.Q<Button>("ConfirmButton");
            cancelButton = Root.Q<Button>("CancelButton");
            
            titleLabel.SetTextOrHide(titleText);
            descriptionLabel.SetTextOrHide(descriptionText);
            // A null button text leaves the label null instead of throwing.
            confirmButton.text = confirmButtonText?.ToUpper();
            this.confirmAction = confirmAction;
            
            confirmButton.Clicked(Confirm);
            
            cancelButton.Clicked(Close);
            
            // Registered for the trickle-down phase, so the handler sees each key before the text
            // field does. Stopping propagation there keeps the event from reaching the field.
            InputFieldContainer.Root.Q<TextField>().RegisterCallback<KeyDownEvent>(HandleKeyboardInput, TrickleDown.TrickleDown);
            
            ReScan();
        }

        private void HandleKeyboardInput(KeyDownEvent evt)
        {
            // Control characters, such as backspace and enter, and keys with no character are
            // never filtered.
            if (char.IsControl(evt.character))
                return;
            
            if (FilterCharacters)
            {
                // Despite the name, this is true when the typed character is outside the allowed
                // set, and only then is the key swallowed.
                var allowedMatch = DisallowedChars.IsMatch(evt.character.ToString());
                if (allowedMatch)
                    evt.StopPropagation();
            }
        }

        private void Confirm()
        {
            // Filtering again covers text that reached the field without typed keys. For example,
            // "  Hi!  " becomes "Hi" with filtering on and "Hi!" with it off.
            var text = FilterCharacters ? DisallowedChars.Replace(InputFieldContainer.Text, string.Empty).Trim() : InputFieldContainer.Text.Trim();
            confirmAction?.Invoke(text);
            Close();
        }

        /// <summary>
        /// Builds the navigation graph: the close button leads down to the field, the field leads
        /// down to confirm, confirm and cancel link left and right and both lead up to the field,
        /// and cancel gets focus first.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            var previousUp = CloseButton;
            
            //Default
            navigation.Default = cancelButton;
            
            //New input field selector
            InputFieldContainer.Root
                .Navigation(navigation)
                .Down(confirmButton)
                .Up(previousUp);

            //Submit button
            confirmButton
                .Navigation(navigation)
                .Right(cancelButton)
                .Up(InputFieldContainer);

            //Cancel button
            cancelButton
                .Navigation(navigation)
                .Left(confirmButton)
                .Up(InputFieldContainer);

            var button = CloseButton;
            button?.Navigation(navigation).Down(InputFieldContainer);
        }

        /// <summary>
        /// Escape runs the base dialog's close action, if one is set, and never calls the confirm
        /// callback.
        /// </summary>
        public override void OnEscape()
        {
            CloseActionInternal?.Invoke();
        }
    }
}
