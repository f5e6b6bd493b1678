/*
 * Wraps a TextField found under a template root and exposes its value, placeholder, multiline and
 * max length settings. It adapts gamepad and keyboard navigation to the field. Navigation move is
 * suppressed so input stays in the field. Submit on the root enters the field, and submit or
 * cancel aimed at the field returns focus to the root, unless the on-screen keyboard is visible.
 * Focus in and out of the inner input element update InputController's IsTextInputFocused flag,
 * and detaching clears it. On mobile and tvOS, focus changes also set the editing flag.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Common;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements {
    public class TextFieldContainer : UitkTemplateScript {
        private readonly TextField textField;
        private readonly TextElement innerInputField;

        public bool RegisterValueChangedCallback(EventCallback<ChangeEvent<string>> callback) {
            return textField.RegisterValueChangedCallback(callback);
        }

        public bool UnregisterValueChangedCallback(EventCallback<ChangeEvent<string>> callback) {
            return textField.UnregisterValueChangedCallback(callback);
        }

        public string Text {
            get => textField.value;
            set => textField.value = value;
        }

        public string PlaceholderText {
            get => textField.textEdition.placeholder;
            set => textField.textEdition.placeholder = value;
        }

        public bool MultiLine {
            get => textField.multiline;
            set => textField.multiline = value;
        }

        public int MaxLength {
            get => textField.maxLength;
            set => textField.maxLength = value;
        }

        public bool HandlesBackToDeselect {
            // The constructor adds this class, so the property starts out true.
            get => textField.ClassListContains("handles-back-button");
            set => textField.EnableInClassList("handles-back-button", value);
        }

        public bool LoseFocusOnSubmit { get; set; } = true;

        private bool oskRecentlyActive;
        private bool editing;
        private TouchScreenKeyboard.Status lastKeyboardStatus;
        private bool wasKeyboardActiveLastFrame;
        /// <summary>
        /// Raised after a submit aimed at the field, once any focus change has been made.
        /// </summary>
        public Action OnSubmit;

        public TextFieldContainer(VisualElement root) : base(root) {
            textField = root.AssertQ<TextField>();
            textField.AddToClassList("handles-back-button");
            // The inner input component gets the focus and navigation events, so most handlers are
            // registered on it.
            innerInputField = textField.AssertQ<TextElement>(null, "unity-text-element--inner-input-field-component");
            // Stopping the default move action keeps arrow or stick input from moving focus out of
            // the field.
            innerInputField.RegisterCallback<NavigationMoveEvent>(e => e.PreventDefault());
            textField.RegisterCallback<NavigationMoveEvent>(e => e.PreventDefault());

            textField.RegisterCallback<NavigationCancelEvent>(e => e.PreventDefault());
            innerInputField.RegisterCallback<NavigationCancelEvent>(
                e => {
                    // Only cancels aimed at the field itself, its inner input element or that
                    // element's parent are handled. Any other target passes through untouched.
                    if (e.target != textField && e.target != innerInputField && e.target != innerInputField.parent) {
                        return;
                    }

                    e.StopPropagation();
                    // Propagation is already stopped, so while the on-screen keyboard is visible
                    // the cancel is simply swallowed.
                    if (TouchScreenKeyboard.visible) {
                        return;
                    }

                    editing = false;
                    wasKeyboardActiveLastFrame = false;
                    ParentScreen.Focus(root);
                });
            innerInputField.RegisterCallback<NavigationSubmitEvent>(
                e => {
                    if (e.target != textField && e.target != innerInputField && e.target != innerInputField.parent) {
                        return;
                    }

                    e.StopPropagation();
                    if (TouchScreenKeyboard.visible) {
                        return;
                    }

                    // On tvOS, submit always leaves the field, whatever LoseFocusOnSubmit says.
                    if (LoseFocusOnSubmit || Platform.IsTvOs) {
                        editing = false;
                        wasKeyboardActiveLastFrame = false;
                        ParentScreen.Focus(root);
                    }

                    OnSubmit?.Invoke();
                }, TrickleDown.TrickleDown);
            root.RegisterCallback<NavigationSubmitEvent>(e => {
                // semi-HACK: if we trickledown, textField child will receive the event first and everything will focus
                ParentScreen.Focus(textField);
                e.StopPropagation();
                editing = true;
            });

            innerInputField.RegisterCallback<FocusInEvent>(e => {
                // This flag lives on the shared InputController instance, so the last focus or
                // detach event decides its value.
                InputController.Instance.IsTextInputFocused = true;

                // Focus that lands on the inner element is redirected to the TextField itself.
                ParentScreen.Focus(textField);
                if (Platform.IsMobile || Platform.IsTvOs) {
                    editing = true;
                }
            });
            innerInputField.RegisterCallback<FocusOutEvent>(e => {
                InputController.Instance.IsTextInputFocused = false;
                if (Platform.IsMobile || Platform.IsTvOs) {
                    editing = false;
                    wasKeyboardActiveLastFrame = false;
                }
            });
        }

        protected override void OnDetach(DetachFromPanelEvent a) {
            base.OnDetach(a);
            // Clearing the flag on detach keeps a removed field from leaving text input marked as
            // focused.
            InputController.Instance.IsTextInputFocused = false;
        }

        public void FocusInputField(bool moveCursorToEnd = false) {
            ParentScreen.Focus(textField);
            editing = true;
            if (moveCursorToEnd) {
                // Moving the cursor is deferred to a later scheduler pass so that it happens after
                // the focus change. For example, with the value "abc", both indices become 3,
                // which leaves a collapsed selection at the end.
                textField.schedule.Execute(
                            () => {
                                textField.cursorIndex = textField.value.Length;
                                textField.selectIndex = textField.value.Length;
                            })
                         .ExecuteLater(0);
            }
        }
    }
}
