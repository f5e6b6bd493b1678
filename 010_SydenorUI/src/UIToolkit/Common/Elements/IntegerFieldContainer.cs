/*
 * Makes a TextField inside a template root behave as a nullable integer input with a debounced
 * OnChanged callback. Each text change reschedules a check every 300 ms for as long as the field
 * is focused or shows an on-screen keyboard. After that, the text is parsed and reported, and
 * non-integer text is cleared. A submit on the root moves focus into the field; a submit inside
 * moves it back, and directional moves are blocked. On tvOS, Update tracks the on-screen keyboard
 * to keep focus on the field and to leave editing when the keyboard closes.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Common;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements
{
    public class IntegerFieldContainer : UitkTemplateScript
    {
        private readonly TextField textField;
        private readonly TextElement innerInputField;
        /// <summary>
        /// Holds the keyboard state from the previous Update on tvOS, so opening and closing can be
        /// seen as transitions.
        /// </summary>
        private bool oskRecentlyActive;
        /// <summary>
        /// True from the root's submit until focus returns to the root.
        /// </summary>
        private bool editing;

        public int? Value
        {
            get
            {
                // Empty text, "12a" and numbers outside the int range all read as null.
                if (int.TryParse(textField.value, out var x)) return x;
                return null;
            }
            set
            {
                // Compares parsed values, so setting 7 when the text is "007" leaves the text
                // unchanged. Setting null writes "", which raises a change event.
                if (Value == value) return;
                textField.value = value?.ToString() ?? "";
            }
        }

        // Warning, just a placeholder text in text field, doesn't represent initial value of the field
        public string PlaceholderText
        {
            get => textField.textEdition.placeholder;
            set => textField.textEdition.placeholder = value;
        }

        private IVisualElementScheduledItem delayedValueProcess;
        public Action<int?> OnChanged;

        public void SetValueWithoutNotify(int? value)
        {
            // Bypasses the change callback, so OnChanged is not raised.
            textField.SetValueWithoutNotify(value?.ToString() ?? "");
        }

        public IntegerFieldContainer(VisualElement root) : base(root)
        {
            textField = root.AssertQ<TextField>();
            innerInputField = textField.AssertQ<TextElement>(className: "unity-text-element--inner-input-field-component");

            // Change events arrive on every keystroke, and DelayedValueProcess does the
            // debouncing.
            textField.isDelayed = false;
            // Blocking navigation moves keeps directional input from taking focus out of the field
            // while editing.
            innerInputField.RegisterCallback<NavigationMoveEvent>(e => { e.PreventDefault(); });
            textField.RegisterCallback<NavigationMoveEvent>(e => { e.PreventDefault(); });
            innerInputField.RegisterCallback<NavigationSubmitEvent>(e =>
            {
                // Only submits aimed at the field, its inner input or that input's parent end the
                // edit.
                if (e.target != textField && e.target != innerInputField && e.target != innerInputField.parent)
                    return;
                e.StopPropagation();
                // While a touch keyboard is visible, the submit is swallowed and focus stays in
                // the field.
                if (TouchScreenKeyboard.visible)
                    return;
                editing = false;
                ParentScreen.Focus(root);
            }, TrickleDown.TrickleDown);
            // A submit on the container enters edit mode by focusing the text field.
            root.RegisterCallback<NavigationSubmitEvent>(e =>
            {
                ParentScreen.Focus(textField);
                e.StopPropagation();
                editing = true;
            });

            textField.RegisterValueChangedCallback(ValueChanged);
            if (Platform.IsWindows || Platform.IsMac)
                textField.RegisterCallback<KeyDownEvent>(HandleKeyboardInput, TrickleDown.TrickleDown);
            innerInputField.RegisterCallback<FocusInEvent>(_ =>
            {
                InputController.Instance.IsTextInputFocused = true;
            });
            innerInputField.RegisterCallback<FocusOutEvent>(_ =>
            {
                InputController.Instance.IsTextInputFocused = false;
            });
        }

        private void HandleKeyboardInput(KeyDownEvent evt)
        {
            // Some keys may not cause visible character change, but are delivered here (K, etc.), ignore those
            if (char.IsControl(evt.character)) return;

            var charStr = evt.character.ToString();
            // The minus sign is allowed in any position, so text such as "1-2" can be typed and is
            // then cleared by ProcessValue.
            if ("0123456789-".Contains(charStr))
                return; // Integer character, it's fine
            evt.StopImmediatePropagation();
        }

        private void ValueChanged(ChangeEvent<string> evt)
        {
            DelayedValueProcess();
        }

        private void DelayedValueProcess()
        {
            // Pausing drops any pending check, so only one scheduled item is live at a time.
            delayedValueProcess?.Pause();
            // For example, while "12" is typed, each change reschedules the check. OnChanged(12)
            // fires only at the first 300 ms check after focus has left and no on-screen keyboard
            // is shown.
            if (textField.IsFocused() || textField.DisplaysOsk())
            {
                delayedValueProcess = textField.schedule.Execute(DelayedValueProcess);
                delayedValueProcess.ExecuteLater((long)TimeSpan.FromMilliseconds(300).TotalMilliseconds);
                return;
            }

            // Reads the field's current text, not the value carried by the triggering event.
            ProcessValue(textField.value);
        }

        private void ProcessValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                OnChanged?.Invoke(null);
                return;
            }

            if (int.TryParse(value, out var val))
            {
                OnChanged?.Invoke(val);
                return;
            }

            // Unparseable text is cleared without raising another change, then reported as null.
            textField.SetValueWithoutNotify(null);
            OnChanged?.Invoke(null);
        }

        protected override void OnDetach(DetachFromPanelEvent a)
        {
            base.OnDetach(a);
            // Clears the flag so it does not stay set if the element leaves the panel while it has
            // focus.
            InputController.Instance.IsTextInputFocused = false;
        }

        protected override void Update()
        {
            if (!Platform.IsTvOs) return; // Not tvOS, no action is needed
            // Edit field lost focus, ignore
            if (!editing) return;

            // With no keyboard object, this counts as inactive.
            var oskActive = textField.touchScreenKeyboard?.active ?? false;
            if (oskActive != oskRecentlyActive)
            {
                oskRecentlyActive = oskActive;
                if (oskActive)
                {
                    // When the keyboard opens, focus moves to the inner input so typing reaches
                    // it.
                    innerInputField.Focus();
                }
                else
                {
                    // When the keyboard closes, editing ends and focus returns to the container.
                    ParentScreen.Focus(Root);
                    editing = false;
                    Root.schedule.Execute(() => UitkNavigation.ActiveNavigation?.RefreshOrFocusDefault())
                        .ExecuteLater(500); // A bit delayed to compensate TVOS OSK closing animation
                }

                // A transition is handled on its own; the focus check runs on later Updates.
                return;
            }

            if (oskActive)
            {
                // if focus has changed to other element make sure we focus the textField again (osk lost after opening another field)
                var panelFocusedElement = Root.panel?.focusController?.focusedElement as VisualElement;
                if (panelFocusedElement != textField)
                {
                    Log.Info("TVOS OSK on IntegerField {field} opened but focus has been lost to: {focusedElement}, fixing",
                        Root.name, panelFocusedElement.PrintPath());
                    // Focus is moved back to the inner input, while the check above compares
                    // against the text field itself, so this may repeat on each Update while the
                    // keyboard stays open.
                    innerInputField.Focus();
                }
            }
        }
    }
}
