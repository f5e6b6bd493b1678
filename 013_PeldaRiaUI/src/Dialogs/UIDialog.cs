/*
 * Builds a dialog view from an optional title label, an optional message label and a row of
 * buttons, one button per DialogAction. Callers set the title and message, add actions, then call
 * SetPreferredSize; it trims the labels, caps them to MaxWidth, sizes the buttons and then derives
 * the dialog's Width and Height from them. LayoutChildren stacks title, message and buttons top to
 * bottom with Spacing between them. It centres the labels and spreads the button row across the
 * width inside the insets. The two lists, actions and buttons, are filled together, so their
 * indices match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PeldaRia.UI.Dialogs {
    public class DialogAction {

        public string Title { get; }

        public string Name { get; }

        public DialogActionStyle Style { get; }

        public Action Action { get; }

        /// <summary>
        /// Name may be null; it is used only to build the button's GameObject name.
        /// </summary>
        public DialogAction(string title, DialogActionStyle style, Action action, string name = null)
        {
            Title = title;
            Style = style;
            Action = action;
            Name = name;
        }
    }

    public class UIDialog : UIView {
        private const int DefaultSpacing = 16;
        private static readonly Insets DefaultInsets = new Insets(DefaultSpacing);

        /// <summary>
        /// Kept parallel to buttons, since AddAction appends to both lists in the same call.
        /// </summary>
        protected readonly List<DialogAction> actions = new List<DialogAction>();
        protected readonly List<UIButton> buttons = new List<UIButton>();

        protected UILabel titleLabel;
        protected UILabel messageLabel;

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Color.gray;

            Insets = DefaultInsets;
            Spacing = DefaultSpacing;
            MaxWidth = 0f;
        }

        public Insets Insets { get; set; }

        public float Spacing { get; set; }

        public float MaxWidth { get; set; }

        /// <summary>
        /// The label is created on first use only, so a dialog that never gets a title has no title
        /// label and no title space in layout or sizing.
        /// </summary>
        public void SetTitle(string text)
        {
            if (titleLabel == null) {
                titleLabel = CreateTitleLabel();
            }

            titleLabel.Text = text;
        }

        public void SetMessage(string text)
        {
            if (messageLabel == null) {
                messageLabel = CreateMessageLabel();
            }

            messageLabel.Text = text;
        }

        /// <summary>
        /// Adding an action does not resize or lay out the dialog; SetPreferredSize must be called
        /// again afterwards.
        /// </summary>
        public virtual void AddAction(DialogAction action)
        {
            var button = CreateButton(action);

            buttons.Add(button);
            actions.Add(action);
        }

        /// <summary>
        /// The order matters: label sizes must be final before AdjustWidth reads them, and a label
        /// narrowed to MaxWidth wraps and grows taller, which AdjustHeight then picks up.
        /// </summary>
        public virtual void SetPreferredSize()
        {
            // Trim labels.
            if (titleLabel != null) {
                titleLabel.TrimSize();
            }
            if (messageLabel != null) {
                messageLabel.TrimSize();
            }

            // Handle MaxWidth.
            if (MaxWidth > 0f) {
                // The cap leaves room for the horizontal insets. With MaxWidth 300 and
                // Insets.leftRight 32, a 400-wide title is re-trimmed to 268.
                if (titleLabel != null) {
                    if (titleLabel.Width + Insets.leftRight > MaxWidth) {
                        titleLabel.TrimSize(MaxWidth - Insets.leftRight);
                    }
                }

                if (messageLabel != null) {
                    if (messageLabel.Width + Insets.leftRight > MaxWidth) {
                        messageLabel.TrimSize(MaxWidth - Insets.leftRight);
                    }
                }
            }

            // Size buttons.
            foreach (var button in buttons) {
                // Buttons are measured after the labels, because GetMaxWidth compares both.
                button.SetPreferredWidth();
            }

            AdjustWidth();
            AdjustHeight();
        }

        /// <summary>
        /// Returns the widest of title, message and button row, plus the horizontal insets. For
        /// example, a 150 title, a 220 message and a 272 button row with leftRight 32 give 304.
        /// </summary>
        private float GetMaxWidth()
        {
            float maxWidth = 0;

            if (titleLabel != null) {
                if (titleLabel.Width > maxWidth) {
                    maxWidth = titleLabel.Width;
                }
            }

            if (messageLabel != null) {
                if (messageLabel.Width > maxWidth) {
                    maxWidth = messageLabel.Width;
                }
            }

            float buttonsWidth = GetButtonsWidth();

            if (buttonsWidth > maxWidth) {
                maxWidth = buttonsWidth;
            }

            return maxWidth + Insets.leftRight;
        }

        private float GetButtonsWidth()
        {
            if (buttons.Count == 0) { return 0f; }

            // Gaps are counted only between buttons. Widths 80, 100 and 60 with Spacing 16 give
            // 240 + 2 × 16 = 272.
            return buttons.Sum(b => b.Width) + (buttons.Count - 1) * Spacing;
        }

        protected virtual void AdjustWidth()
        {
            // A MaxWidth of 0 means no limit; otherwise the content width is capped. For example,
            // content 400 with MaxWidth 300 gives Width 300.
            if (MaxWidth == 0f) {
                Width = GetMaxWidth();
            }
            else {
                Width = Math.Min(GetMaxWidth(), MaxWidth);
            }
        }

        protected virtual void AdjustHeight()
        {
            // Spacing is added only between parts that exist. With topBottom 32, title 20, message
            // 40, buttons 30 and Spacing 16, the height is 32 + 20 + 16 + 40 + 16 + 30 = 154.
            float y = Insets.topBottom;
            bool hasTitle = false;

            if (titleLabel != null) {
                y += titleLabel.Height;
                hasTitle = true;
            }

            if (messageLabel != null) {
                if (hasTitle) {
                    y += Spacing;
                }

                y += messageLabel.Height;
                // The flag now means that some content lies above, so the buttons get a gap even
                // when only a message is shown.
                hasTitle = true;
            }

            if (buttons.Count > 0) {
                if (hasTitle) {
                    y += Spacing;
                }

                y += buttons.Max(b => b.Height);
            }

            Height = y;
        }

        /// <summary>
        /// Also assigns the field itself, so overrides should return the created label.
        /// </summary>
        protected virtual UILabel CreateTitleLabel()
        {
            titleLabel = Create<UILabel>(transform);
            titleLabel.name = "titleLabel";

            return titleLabel;
        }

        protected virtual UILabel CreateMessageLabel()
        {
            messageLabel = Create<UILabel>(transform);
            messageLabel.name = "messageLabel";

            return messageLabel;
        }

        protected virtual UIButton CreateButton(DialogAction action)
        {
            var button = Create<UIButton>(transform);
            // A null Name yields the name "Button".
            button.name = $"{action.Name}Button";
            button.Label.Text = action.Title;
            
            // The action's Action is called with no null check.
            button.OnClick.AddListener(delegate {
                action.Action();
            });

            return button;
        }

        /// <summary>
        /// Layout starts from Insets.top and mirrors the order used in AdjustHeight, so both must
        /// change together.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            float y = Insets.top;

            if (titleLabel != null) {
                titleLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, y);
                y = titleLabel.Bottom + Spacing;
            }

            if (messageLabel != null) {
                messageLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, y);
                y = messageLabel.Bottom + Spacing;
            }

            if (buttons.Count > 0) {
                // The button row is at least as wide as the inner width. With Width 300, leftRight
                // 32 and buttons totalling 200, the row is 268 wide with x = 16.
                float buttonsWidth = Mathf.Max(GetButtonsWidth(), Width - Insets.leftRight);
                float x = (Width - buttonsWidth) / 2;
                
                HorizontalLayout.LayoutGroup(buttons, new Rect(x, y, buttonsWidth, buttons.Max(b => b.Height)));
            }
        }
    }
}
