/*
 * Builds a generic message dialog from a dialog asset: an optional image, a title, a body text and
 * a row of buttons made from ButtonDefinition values. The protected constructor loads the asset
 * and finds the elements, hiding the image until SetImage is called. The public constructor then
 * fills the title, text and buttons, and also uses the title as the dialog Id. SetButtons rebuilds
 * the whole row and spreads the width evenly. AddButton maps each definition's style to a USS
 * class and picks a click handler by whether it carries an async action, a plain action or only a
 * close flag.
 */
using System;
using System.Threading.Tasks;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class SimpleUitkDialog : UitkDialog
    {
        private readonly VisualElement image;
        private readonly Label titleLabel;
        private readonly Label textLabel;
        private readonly VisualElement buttonContainer;

        public override VisualElement Root { get; }

        public string Title
        {
            get => titleLabel.text;
            set => titleLabel.text = value;
        }

        public string Text
        {
            get => textLabel.text;
            set => textLabel.SetTextOrHide(value);
        }

        public override PlacementStyle Style
        {
            get => base.Style;
            // Mirrors the optional background colour onto the Background element; with no colour,
            // the inline value is reset to StyleKeyword.None so the stylesheet's colour applies
            // again.
            set
            {
                base.Style = value;
                if (value.BackgroundColor.HasValue)
                {
                    Root.AssertQ("Background").style.backgroundColor = value.BackgroundColor.Value;
                }
                else
                {
                    Root.AssertQ("Background").style.backgroundColor = StyleKeyword.None;
                }
            }
        }

        public SimpleUitkDialog(string title, string text, params ButtonDefinition[] buttons) : this()
        {
            Title = title;
            // The title doubles as the Id, so two dialogs with the same title share an Id.
            Id = title;
            Text = text;
            SetButtons(buttons);
        }

        protected SimpleUitkDialog()
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<SimpleUitkDialog>().Instantiate();
            image = Root.Q<VisualElement>("Image");

            // The image starts hidden, and only SetImage shows it.
            image.SetDisplay(false);
            titleLabel = Root.Q<Label>("TitleLabel");
            textLabel = Root.Q<Label>("TextLabel");
            buttonContainer = Root.Q("Buttons");
        }

        public override void OnEscape()
        {
            // Escape runs the base class's close action if one is set, not any button's action.
            CloseActionInternal?.Invoke();
        }

        public void SetImage(Sprite sprite)
        {
            image.SetDisplay(true);
            image.style.backgroundImage = Background.FromSprite(sprite);
        }

        /// <summary>
        /// Only sizes the element and does not show it, so SetImage must also be called for the
        /// image to appear.
        /// </summary>
        public void SetImageSize(float width, float height, LengthUnit unit = LengthUnit.Pixel)
        {
            image.style.width = new Length(width, unit);
            image.style.height = new Length(height, unit);
        }

        public void SetButtons(params ButtonDefinition[] buttons)
        {
            // Clears the existing buttons, so repeated calls replace the row rather than append to
            // it.
            buttonContainer.Clear();

            foreach (var definition in buttons ?? Array.Empty<ButtonDefinition>())
            {
                // With zero or one button no width is set; otherwise each button gets an equal
                // percentage, so four buttons get 25% each. A null array adds nothing.
                AddButton(definition, buttons.Length <= 1 ? 0 : 100f / buttons.Length);
            }
        }

        public void AddButton(ButtonDefinition definition, float widthPercent = 0)
        {
            var button = new Button
            {
                text = definition.Text.ToUpper()
            };
            button.style.marginLeft = button.style.marginRight = 12;
            button.AddToClassList("medium");
            // A width of zero or less leaves the width to the stylesheet.
            if (widthPercent > 0)
            {
                button.style.width = new Length(widthPercent, LengthUnit.Percent);
            }
            // Enum values outside the four named ones fall back to the default class.
            button.AddToClassList(definition.Style switch
            {
                ButtonStyle.Highlight => "highlight",
                ButtonStyle.Default => "default",
                ButtonStyle.Alternative => "alternative",
                ButtonStyle.Danger => "danger",
                _ => "default"
            });
            if (definition.AsyncAction != null)
            {
                // The async path awaits the action before closing, so the dialog stays open while
                // the task runs and closes with CloseResult only afterwards.
                button.AsyncClicked(async () =>
                {
                    await definition.AsyncAction();
                    if (definition.HideDialogAfterClick)
                    {
                        Close(definition.CloseResult);
                    }
                });
            }
            else if (definition.Action != null)
            {
                // The plain path closes before calling the action and passes this dialog in, so
                // the action can still act on it.
                button.Clicked(() =>
                {
                    if (definition.HideDialogAfterClick)
                    {
                        Close(definition.CloseResult);
                    }
                    definition.Action(this);
                });
            }
            else if (definition.HideDialogAfterClick)
            {
                // Reached only when both actions are null, which the async constructor allows when
                // given a null Func; the button then only closes the dialog.
                button.Clicked(() => Close(definition.CloseResult));
            }
            buttonContainer.Add(button);
        }

        public readonly struct ButtonDefinition
        {
            public ButtonStyle Style { get; }
            public string Text { get; }
            public Action<SimpleUitkDialog> Action { get; }
            public Func<Task> AsyncAction { get; }
            public bool HideDialogAfterClick { get; }

            /// <summary>
            /// Value passed to Close when the button dismisses the dialog.
            /// </summary>
            public object CloseResult { get; }

            public ButtonDefinition(ButtonStyle style, string text, Action action = null, bool closeDialog = true, object setResult = null)
            {
                Style = style;
                Text = text;
                // The action is wrapped even when null, so definitions built by this constructor
                // always take the plain Action path in AddButton.
                Action = x => action?.Invoke();
                AsyncAction = null;
                HideDialogAfterClick = closeDialog;
                CloseResult = setResult;
            }

            public ButtonDefinition(ButtonStyle style, string text, Func<Task> asyncAction, bool closeDialog = true, object setResult = null)
            {
                Style = style;
                Text = text;
                Action = null;
                AsyncAction = asyncAction;
                HideDialogAfterClick = closeDialog;
                CloseResult = setResult;
            }
        }

        public enum ButtonStyle
        {
            Highlight,
            Default,
            Alternative,
            Danger
        }
    }
}
