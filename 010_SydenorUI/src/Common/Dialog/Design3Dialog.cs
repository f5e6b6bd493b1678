/*
 * Builds a modal dialog panel with an optional title, an optional message, a row of action buttons
 * and an optional corner close button, and works out its own size, child layout and controller
 * navigation graph. Setters and AddButton calls only set NeedsLayoutChildren and raise
 * NeedsNavigationUpdate. SetPreferredSize must run before layout, because LayoutChildren places
 * children against the Width and Height it sets. Assigning CancelAction controls the close
 * button's visibility and what escape and the default cancel button do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.UI.Dialogs;
using PeldaRia.UI.Events;
using UnityEngine;
using static Sydenor.UI.Common.Consts.Colors.Design3;

namespace Sydenor.UI.Common.Dialog
{
    public class Design3Dialog : UIView, INavigableDialog, IEscapeHandler
    {
        /// <summary>
        /// Caps each button made by the async AddButton overload; buttons built from a DialogAction
        /// get no cap here.
        /// </summary>
        private const float MaxButtonWidth = 500;

        public enum VerticalAlignment
        {
            Center,
            Top,
        }
        
        /// <summary>
        /// Spacing, width and insets read by SetPreferredSize and LayoutChildren; subclasses can
        /// change them before sizing.
        /// </summary>
        protected float TitleSubtitleSpacing { get; set; } = 16;
        protected float VerticalSpacing { get; set; } = 40;
        protected float ButtonSpacing { get; set; } = 24;
        protected float DefaultWidth { get; set; } = 840;
        protected Insets Insets { get; set; } = new(40);

        public List<SimpleButton> Buttons { get; } = new();
        /// <summary>
        /// Raised whenever the button set or the close button changes, so the navigation graph can
        /// be rebuilt with UpdateNavigation.
        /// </summary>
        public Action NeedsNavigationUpdate;

        private SimpleButton closeButton;
        private Action cancelAction;
        protected UILabel titleLabel;
        protected UILabel messageLabel;

        public virtual Color? CustomOverlayColor => null;
        public virtual VerticalAlignment Alignment { get; set; }
        public virtual bool BlockEscape => true;
        /// <summary>
        /// Assigning a value creates or shows the close button, and assigning null hides it. The
        /// close button, escape and the default cancel button read the current value only when they
        /// are triggered.
        /// </summary>
        public Action CancelAction
        {
            get => cancelAction;
            set
            {
                cancelAction = value;
                UpdateCloseButton();
            }
        }
        /// <summary>
        /// Null while the close button has never been created or is hidden because no cancel action
        /// is set.
        /// </summary>
        public SimpleButton CloseButton => closeButton != null && closeButton.Active ? closeButton : null;
        /// <summary>
        /// Escape and the close button then dispatch a HideDialogCommand for this dialog rather
        /// than hiding it directly.
        /// </summary>
        public void SetCancellable()
        {
            CancelAction = () =>
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new HideDialogCommand(this));
            };
        }
        
        /// <summary>
        /// The label is created on the first call and reused after that, so later calls only change
        /// its text; SetMessage works the same way.
        /// </summary>
        public void SetTitle(string title)
        {
            if (titleLabel == null)
            {
                titleLabel = CreateTitleLabel(title);
            }
            else
            {
                titleLabel.Text = title;
            }
            NeedsLayoutChildren = true;
        }
        
        public void SetMessage(string title)
        {
            if (messageLabel == null)
            {
                messageLabel = CreateMessageLabel(title);
            }
            else
            {
                messageLabel.Text = title;
            }
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// The icon, when given, is loaded from Resources by path. Long text is cut off with an
        /// ellipsis at the 500 cap instead of widening the dialog.
        /// </summary>
        public SimpleButton AddButton(string text, Func<Task> asyncAction, Styles.ButtonStyle style, string iconUrl = null)
        {
            var button = ButtonFactory.Design3.Create(
                transform,
                $"{text}_button",
                style, 
                text,
                iconUrl != null ? Resources.Load<Sprite>(iconUrl) : null,
                true,
                null,
                asyncAction
            );
            button.Label.OverflowMode = TMPro.TextOverflowModes.Ellipsis;
            button.MaxWidth = MaxButtonWidth;
            this.Buttons.Add(button);

            NeedsLayoutChildren = true;
            NeedsNavigationUpdate?.Invoke();

            return button;
        }

        public SimpleButton AddButton(DialogAction buttonAction)
        {
            var button = CreateButton(buttonAction);
            Buttons.Add(button);

            NeedsLayoutChildren = true;
            NeedsNavigationUpdate?.Invoke();

            return button;
        }

        public SimpleButton AddButton(string buttonText, DialogActionStyle style, Action action, string name = null)
        {
            return AddButton(new DialogAction(buttonText, style, action, name));
        }

        /// <summary>
        /// Named cancelButton; without a custom action it runs DefaultCancelButtonAction.
        /// </summary>
        public SimpleButton AddCancelButton(string text, Action customCancelAction = null) 
        {
            return AddButton(new DialogAction(
                text, 
                DialogActionStyle.Cancellation, 
                customCancelAction ?? DefaultCancelButtonAction, 
                "cancelButton"));
        }

        protected override void Initialize()
        {
            base.Initialize();
            BackgroundColor = Background.Subtle;
        }

        protected virtual UILabel CreateTitleLabel(string text)
        {
            var label = LabelFactory.Design3.Create(transform, "titleLabel", 
                LabelStyles.Text32ExtraBold.With(alignment: TextAnchor.MiddleCenter), 
                Text.Default, text);
            label.OverflowMode = TMPro.TextOverflowModes.Ellipsis;
            return label;
        }

        protected virtual UILabel CreateMessageLabel(string text)
        {
            var label = LabelFactory.Design3.Create(transform, "messageLabel", 
                LabelStyles.Text24Bold.With(alignment: TextAnchor.MiddleCenter), 
                Text.Muted, text);
            label.OverflowMode = TMPro.TextOverflowModes.Ellipsis;
            return label;
        }

        /// <summary>
        /// Unknown styles fall back to the accent look, like Default. The click closure reads
        /// action.Action at click time, so a null action makes the button do nothing.
        /// </summary>
        protected virtual SimpleButton CreateButton(DialogAction action)
        {
            var style = action.Style switch
            {
                DialogActionStyle.Default => ButtonStyles.Accent.XLarge,
                DialogActionStyle.Cancellation => ButtonStyles.Secondary.XLarge,
                DialogActionStyle.Destructive => ButtonStyles.Destructive.XLarge,
                _ => ButtonStyles.Accent.XLarge
            };
            return ButtonFactory.Design3.Create(transform, $"{action.Name}Button", style, action.Title, null, true,
                () => action.Action?.Invoke());
        }

        /// <summary>
        /// Only active buttons count toward the size.
        /// </summary>
        public virtual void SetPreferredSize()
        {
            var buttons = Buttons.Where(x => x.Active).ToList();

            buttons.ForEach(x => x.SetPreferredSize());
            // Adds the button widths, one spacing between each pair and the side insets. For
            // example, buttons of 300 and 200 with spacing 24 and a leftRight of 80 give 604, so
            // Width stays at the default 840. Three 400-wide buttons give 1328 and widen the
            // dialog.
            var buttonsHorizontalTotalWidth = buttons.Sum(x => x.Width + ButtonSpacing) - ButtonSpacing + Insets.leftRight;
            Width = Mathf.Max(DefaultWidth, buttonsHorizontalTotalWidth);
            
            var maxWidth = Width - Insets.leftRight;
            // Height adds the insets, the title, the message, the title-to-message spacing only
            // when both labels exist, the tallest button, and VerticalSpacing only when text sits
            // above the buttons. With topBottom 80, title 40, message 60 and buttons 80, that is
            // 80+40+60+16+80+40 = 316.
            var height = Insets.topBottom;
            
            if (titleLabel != null)
            {
                titleLabel.TrimSize(maxWidth);
                height += titleLabel.Height;
            }
            if (messageLabel != null)
            {
                messageLabel.TrimSize(maxWidth);
                height += messageLabel.Height;
                height += titleLabel != null ? TitleSubtitleSpacing : 0;
            }
            if (buttons.Count > 0)
            {
                height += buttons.Max(x => x.Height);
                height += (titleLabel != null || messageLabel != null) 
                    ? VerticalSpacing 
                    : default;
            }

            Height = height;
            NeedsLayoutChildren = true;
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (titleLabel != null)
            {
                titleLabel.TrimSize(Width - Insets.leftRight);
                titleLabel.Position = new Vector2(Insets.left, Insets.top);
            }
            if (messageLabel != null)
            {
                messageLabel.TrimSize(Width - Insets.leftRight);
                messageLabel.Left = Insets.left;
                messageLabel.Top = (titleLabel == null) ? Insets.top : titleLabel.Bottom + 16;
            }
            
            var buttons = Buttons.Where(x => x.Active).ToList();
            
            // A single button is centred and may grow up to the full inner width.
            if (buttons.Count == 1)
            {
                var button = buttons[0];
                button.MaxWidth = Width - Insets.leftRight;
                button.SetPreferredSize();
                button.Bottom = Height - Insets.bottom;
                button.CenterX = Width / 2f;
            }
            else if (buttons.Count > 1)
            {
                // Each button's equal share of the inner width after the gaps. For example, Width
                // 840, leftRight 80, three buttons and spacing 24 give (760 - 48) / 3 ≈ 237.3
                // each.
                var buttonWidth = (Width - Insets.leftRight - (buttons.Count - 1) * ButtonSpacing) / buttons.Count;
                float left = Insets.left;
                // When even the widest button fits in that share, every button gets that width and
                // the standard spacing. The check uses the widths as they are before the loop's
                // SetPreferredSize calls.
                if (buttonWidth >= buttons.Max(x => x.Width))
                {
                    foreach (var button in buttons)
                    {
                        button.SetPreferredSize();
                        button.Width = buttonWidth;
                        button.Bottom = Height - Insets.bottom;
                        button.Left = left;
                        left += button.Width + ButtonSpacing;
                    }
                }
                else
                {
                    var buttonsTotalWidth = buttons.Sum(x => x.Width);
                    // Otherwise buttons keep their own widths, and the leftover inner width is
                    // split evenly into the gaps. For example, widths 300, 250 and 200 in a 760
                    // inner width leave 10, so each of the two gaps is 5.
                    var spacing = (Width - Insets.leftRight - buttonsTotalWidth) / (buttons.Count - 1);
                    foreach (var button in buttons)
                    {
                        button.SetPreferredSize();
                        button.Bottom = Height - Insets.bottom;
                        button.Left = left;
                        left += button.Width + spacing;
                    }
                }
            }
        }

        public virtual void OnEscape()
        {
            CancelAction?.Invoke();
        }
        
        /// <summary>
        /// Rebuilds the graph from scratch on every call over all buttons, inactive ones included,
        /// and makes the last added button the default selection.
        /// </summary>
        public virtual void UpdateNavigation(UINavigation navigation)
        {
            if (navigation == null)
            {
                return;
            }
            navigation.Deselect();
            navigation.Clear();
            
            var buttonNodes = Buttons.Select(button =>
            {
                return navigation.Add(button.ButtonComponent);
            }).ToList();

            var cancelNode = buttonNodes.LastOrDefault();
            navigation.Default = cancelNode;
            
            // With two buttons the loop is skipped and only the two end links run. With three, the
            // loop links the middle button to both ends.
            if (buttonNodes.Count > 1)
            {
                for (var i = 1; i < buttonNodes.Count - 1; i++)
                {
                    buttonNodes[i].Left(buttonNodes[i - 1]).Right(buttonNodes[i + 1]);
                }
                buttonNodes.First().Right(buttonNodes[1]);
                buttonNodes.Last().Left(buttonNodes[^2]);
            }
            // Every button moves up to the close button and the close button moves down to the
            // last button, which stays the default unless there are no buttons.
            if (closeButton != null && closeButton.Active)
            {
                var close = navigation.Add(closeButton.ButtonComponent);
                close.Down(cancelNode);
                buttonNodes.ForEach(x => x.Up(close));
                navigation.Default = cancelNode ?? close;
            }

            navigation.UpdateTopology();
        }

        /// <summary>
        /// Creates the close button once and afterwards only toggles it. Its click reads the
        /// cancelAction field at click time, so later assignments take effect without rebuilding
        /// it.
        /// </summary>
        private void UpdateCloseButton()
        {
            if (closeButton == null)
            {
                closeButton = ButtonFactory.Design3.Create(
                    transform, 
                    "closeButton",
                    ButtonStyles.Close.LargeLight,
                    null,
                    Resources.Load<Sprite>($"Images/Design3/icon-no"),
                    true,
                    () => { cancelAction?.Invoke(); });
            }
            closeButton.Active = cancelAction != null;
            NeedsLayoutChildren = true;
            NeedsNavigationUpdate?.Invoke();
        }

        /// <summary>
        /// Decided at click time: runs the current cancel action if one is set, otherwise
        /// dispatches a HideDialogCommand for this dialog.
        /// </summary>
        private void DefaultCancelButtonAction()
        {
            if (cancelAction != null)
            {
                cancelAction();
            }
            else
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new HideDialogCommand(this));
            }
        }
    }
}
