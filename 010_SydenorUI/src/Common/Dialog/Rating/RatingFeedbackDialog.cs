/*
 * Asks for optional written feedback after a rating below the top. It keeps a live character
 * counter, reports its view to analytics on Start, and hands the stored Rating to
 * RatingController. Send submits the rating with the text and then shows the finish dialog. The
 * cancel-styled button submits the rating without text.
 */
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.Analytics;
using PeldaRia.UI;
using PeldaRia.UI.Dialogs;

namespace Sydenor.UI.Common.Dialog.Rating
{
    public class RatingFeedbackDialog : Design3Dialog, IAddressableAnalyticView
    {
        private RatingController controller;
        private UIInputField feedbackInput;
        private SimpleButton sendButton;
        private SimpleButton declineButton;
        private UILabel letterCount;
        private IUiAnalyticsManager uiAnalyticsManager;

        private const string AnalyticsViewName = "rating-feedback-dialog";
        private const int MaxLetterCount = 200;
        private const string CloseButtonName = "close";
        private const string SendButtonName = "send";

        /// <summary>
        /// Set by RatingDialogFactory before the dialog is shown, and read only inside the button
        /// callbacks.
        /// </summary>
        public int Rating;

        protected override void Awake()
        {
            base.Awake();
            controller = AddComponent<RatingController>();
            uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();
        }

        protected override void Update()
        {
            base.Update();
            if (letterCount != null)
            {
                // Runs every frame, so typing updates the counter, for example "37 / 200". The
                // input's character limit keeps the count at or below MaxLetterCount.
                letterCount.Text = $"{feedbackInput.Text.Length} / {MaxLetterCount}";
                letterCount.TrimSize(200f);
                // The counter is anchored to the input's corner, so its size change needs a new
                // layout.
                NeedsLayoutChildren = true;
            }
        }

        protected override void Start()
        {
            base.Start();
            uiAnalyticsManager.SendView<RatingFeedbackDialog>(this);
        }

        protected override void Initialize()
        {
            base.Initialize();

            SetTitle(I18n.Get("RatingFeedback"));
            SetMessage(I18n.Get("RatingFeedbackDescription"));
            messageLabel.HorizontalAlignment = TMPro.HorizontalAlignmentOptions.Center;

            feedbackInput = InputFieldFactory.Design3.Create(transform, "feedbackInput", InputFieldStyles.NormalBold, null, I18n.Get("RatingFeedbackPlaceholder"));
            feedbackInput.BorderColor = Colors.Design3.Border.Default;
            feedbackInput.Size = new UnityEngine.Vector2(760f, 200f);
            // Enter adds a new line instead of submitting, so only the buttons send.
            feedbackInput.InputFieldComponent.lineType = TMPro.TMP_InputField.LineType.MultiLineNewline;
            feedbackInput.InputFieldComponent.characterLimit = MaxLetterCount;
            feedbackInput.InputFieldComponent.textComponent.verticalAlignment = TMPro.VerticalAlignmentOptions.TopGeoAligned;

            letterCount = LabelFactory.Design3.Create(transform, "letterCount", LabelStyles.Text24, Colors.Design3.Text.Muted);
            letterCount.Alignment = UnityEngine.TextAnchor.LowerRight;

            sendButton = AddButton(I18n.Get("RatingSend"), DialogActionStyle.Default, () => { controller.SendRatingWithFeedback(this, Rating, feedbackInput.Text); }, SendButtonName);
            // Declining still sends the rating, just without feedback text.
            declineButton = AddButton(I18n.Get("RatingCancel"), DialogActionStyle.Cancel, () => { controller.SendRating(this, Rating); }, CloseButtonName);
            ButtonFactory.Design3.Style(declineButton, ButtonStyles.Tertiary.XLarge);
        }

        public override void SetPreferredSize()
        {
            base.SetPreferredSize();
            // Adds room for the input field the base layout does not know about.
            Height += feedbackInput.Height + VerticalSpacing;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Relies on messageLabel, which Initialize creates through SetMessage.
            feedbackInput.Top = messageLabel.Bottom + VerticalSpacing;
            feedbackInput.CenterX = messageLabel.CenterX;

            // Puts the counter inside the input's lower-right corner, 5 units in from the edge.
            letterCount.Right = feedbackInput.Right - 5f;
            letterCount.Bottom = feedbackInput.Bottom;
        }

        public IAddressableViewAnalyticsData AnalyticPath => new ViewAddressableViewAnalyticsData(AnalyticsViewName);

        public override void UpdateNavigation(UINavigation navigation)
        {
            base.UpdateNavigation(navigation);

            var feedbackInputNode = navigation.Add(feedbackInput.InputFieldComponent);
            var sendButtonNode = navigation.Add(sendButton.ButtonComponent);
            var declineButtonNode = navigation.Add(declineButton.ButtonComponent);

            // Focus starts in the text field. Down moves to Send, Left and Right switch between
            // the two buttons, and Up or Down from either button goes back to the field.
            navigation.Default = feedbackInputNode;
            feedbackInputNode.Down(sendButtonNode);
            sendButtonNode.Up(feedbackInputNode).Down(feedbackInputNode).Left(declineButtonNode).Right(declineButtonNode);
            declineButtonNode.Up(feedbackInputNode).Down(feedbackInputNode).Left(sendButtonNode).Right(sendButtonNode);

            navigation.UpdateTopology();
        }
    }
}
