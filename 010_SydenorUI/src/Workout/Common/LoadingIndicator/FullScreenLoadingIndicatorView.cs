/*
 * Full-screen dimmed overlay that stacks a loading animation, an optional message and an optional
 * cancel button in a vertically centered column. The message and button start hidden. SetMessage
 * and SetCancelAction show or hide them and request a new layout. LayoutChildren then centers the
 * column using GetContentHeight, which follows the same stacking rules.
 */
using System;
using Sydenor.UI.Common.Factories;
using Sydenor.Backend.Translation;
using PeldaRia.UI;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Styles;

namespace Sydenor.UI.Workout.Common.LoadingIndicator
{
    public class FullScreenLoadingIndicatorView : UIView
    {
        private const int AnimationSpacing = 24;
        private const int MessageSpacing = 40;

        LoadingIndicatorView loadingIndicatorView;
        UILabel messageLabel;
        UIButton cancelButton;

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Workouts.Black80;

            loadingIndicatorView = Create<LoadingIndicatorView>(transform);
            loadingIndicatorView.name = "loadingIndicatorView";
            loadingIndicatorView.Size = new(200, 200);

            messageLabel = LabelFactory.Design3.Create(transform, "messageLabel", LabelStyles.Text24ExtraBold, Colors.Workouts.White);
            messageLabel.HorizontalOverflow = UnityEngine.HorizontalWrapMode.Overflow;
            messageLabel.Hidden = true;

            cancelButton = ButtonFactory.Workouts.CreateJonquil(transform, I18n.Get("CancelButton"), null, ButtonSize.Plain,
                ButtonFactory.Workouts.ButtonStyle.Plain);
            cancelButton.name = "cancelButton";
            cancelButton.Hidden = true;
        }

        public void SetCancelAction(Action action)
        {
            // Clearing first keeps a single cancel action; passing null hides the button instead.
            cancelButton.OnClick.RemoveAllListeners();
            if (action != null)
            {
                cancelButton.OnClick.AddListener(action.Invoke);
                cancelButton.Hidden = false;
            }
            else
            {
                cancelButton.Hidden = true;
            }
            NeedsLayoutChildren = true;
        }

        public void SetMessage(string text)
        {
            messageLabel.Text = text;
            messageLabel.Hidden = string.IsNullOrEmpty(text);
            // Trimming the label to the new text before layout keeps the Height read by
            // GetContentHeight in step with the message.
            messageLabel.TrimSize();
            NeedsLayoutChildren = true;
        }

        public UIButton GetCancelButton()
        {
            return cancelButton;
        }

        private float GetContentHeight()
        {
            // Mirrors LayoutChildren. With a 200-high indicator, a 30-high message and a 50-high
            // button, the column is 200 + 24 + 30 + 50 + 40 = 344, so in a 1000-high view it
            // starts at 328.
            float contentHeight = loadingIndicatorView.Height;
            if (!messageLabel.Hidden || !cancelButton.Hidden)
                contentHeight += AnimationSpacing;
            if (!messageLabel.Hidden)
                contentHeight += messageLabel.Height;
            if (!cancelButton.Hidden)
                contentHeight += cancelButton.Height;
            if (!messageLabel.Hidden && !cancelButton.Hidden)
                contentHeight += MessageSpacing;

            return contentHeight;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            float centerX = Width / 2;
            float top = (Height - GetContentHeight()) / 2;
            loadingIndicatorView.CenterX = centerX;
            loadingIndicatorView.Top = top;

            top = loadingIndicatorView.Bottom + AnimationSpacing;
            
            if (!messageLabel.Hidden)
            {
                messageLabel.CenterX = centerX;
                messageLabel.Top = top;
                // MessageSpacing is added only when a visible button follows, matching
                // GetContentHeight.
                top = messageLabel.Bottom + MessageSpacing;
            }
            
            if (!cancelButton.Hidden)
            {
                cancelButton.CenterX = centerX;
                cancelButton.Top = top;
            }
        }
    }
}
