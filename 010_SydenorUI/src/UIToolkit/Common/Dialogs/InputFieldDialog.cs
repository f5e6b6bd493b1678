/*
 * Shows a dialog with a title, description and one text field, and passes the entered text to a
 * confirm callback when the confirm button is pressed. When FilterCharacters is on, characters
 * other than ASCII letters, digits and space are blocked as keys are typed. They are stripped
 * again on confirm, and the text is trimmed either way. Confirm and cancel both close the dialog,
 * but only confirm calls the callback.
 */
using System;
using System.Text.RegularExpressions;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs {
  public class InputFieldDialog : UitkDialog {
    public TextFieldContainer InputFieldContainer { get; }
    public bool FilterCharacters { get; set; } = true;

    /// <summary>
    /// Matches one or more characters that are not ASCII letters, digits or a space; used both on
    /// each typed character and on the whole text at confirm.
    /// </summary>
    private static readonly Regex DisallowedChars = new Regex(@"[^a-zA-Z0-9 ]+");

    private readonly Label titleLabel;
    private readonly Label descriptionLabel;
    private readonly Button confirmButton;
    private readonly Button cancelButton;

    private readonly Action<string> confirmAction;

    public override VisualElement Root { get; }

    public InputFieldDialog(string titleText, string descriptionText, string confirmButtonText, Action<string> confirmAction) {
      Root = UitkScreensManager.Instance.GetDialogAsset<InputFieldDialog>().Instantiate();
      titleLabel = Root.Q<Label>("TitleLabel");
      descriptionLabel = Root.Q<Label>("DescriptionLabel");
      InputFieldContainer = new TextFieldContainer(Root.AssertQ("InputFieldContainer"));
      confirmButton = Root.Q<Button>("ConfirmButton");
      cancelButton = Root.Q<Button>("CancelButton");

      titleLabel.SetTextOrHide(titleText);
      descriptionLabel.SetTextOrHide(descriptionText);
      // A null button text stays null here instead of throwing.
      confirmButton.text = confirmButtonText?.ToUpper();
      this.confirmAction = confirmAction;

      confirmButton.Clicked(Confirm);
      cancelButton.Clicked(Close);

      // Registered in the trickle-down phase so the handler sees each key before the text field
      // does and can stop a disallowed character from being inserted.
      InputFieldContainer.Root.Q<TextField>().RegisterCallback<KeyDownEvent>(HandleKeyboardInput, TrickleDown.TrickleDown);

      ReScan();
    }

    private void HandleKeyboardInput(KeyDownEvent evt) {
      // Let control nav get arrow inputs
      if (char.IsControl(evt.character)) return;

      // FilterCharacters is read on every key, so changing it after construction takes effect at
      // once.
      if (FilterCharacters) {
        if (DisallowedChars.IsMatch(evt.character.ToString())) {
          evt.StopPropagation();
        }
      }
    }

    private void Confirm() {
      // The text is filtered again because the key handler only checks single typed characters.
      // Example: "  Héllo, world! " becomes "Hllo world", and with filtering off it becomes
      // "Héllo, world!".
      string textToConfirm = FilterCharacters ? DisallowedChars.Replace(InputFieldContainer.Text, string.Empty).Trim() : InputFieldContainer.Text.Trim();
      confirmAction?.Invoke(textToConfirm);
      Close();
    }

    protected override void SetUpNavigation(INavigationSetup navigation) {
      Button closeButton = CloseButton;
      navigation.Default = InputFieldContainer;
      InputFieldContainer.Root.Navigation(navigation).Down(confirmButton).Up(closeButton);
      confirmButton.Navigation(navigation).Right(cancelButton).Up(InputFieldContainer);
      cancelButton.Navigation(navigation).Left(confirmButton).Up(InputFieldContainer);
      // CloseButton can be null, so the link down to the field is only set when it exists.
      if (closeButton != null) closeButton.Navigation(navigation).Down(InputFieldContainer);
    }

    public override void OnEscape() {
      CloseActionInternal?.Invoke();
    }
  }
}
