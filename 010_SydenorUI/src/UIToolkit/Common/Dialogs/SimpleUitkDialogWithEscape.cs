/*
 * Adds an extra escape callback to a simple dialog: the base escape handling runs first, then the
 * optional action if one was given.
 */
using System;

namespace Sydenor.UI.UIToolkit.Common.Dialogs {
  public class SimpleUitkDialogWithEscape : SimpleUitkDialog {
    public Action OnEscapeAction { get; }
    public SimpleUitkDialogWithEscape(string title, string text, Action onEscapeAction, params ButtonDefinition[] buttons) : base(title, text, buttons) {
      OnEscapeAction = onEscapeAction;
    }

    public override void OnEscape() {
      base.OnEscape();
      OnEscapeAction?.Invoke();
    }
  }
}
