/*
 * Collects optional written feedback for a rating chosen earlier and sends that rating to the
 * ratebox manager. Sending with text submits the rating plus the feedback, then opens the rating
 * finish dialog. Declining or pressing escape submits the rating alone and just closes. A live
 * counter shows how many of the allowed characters are used, and a screen view event is sent when
 * the dialog is built.
 */
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Ratebox;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs {
  public class RatingFeedbackDialog : UitkDialog {
    public override VisualElement Root { get; }

    private const int MaxLetterCount = 200;

    private readonly Label letterCountLabel;
    private readonly TextFieldContainer feedbackInputContainer;
    private readonly Button sendButton;
    private readonly Button declineButton;
    private readonly int rating;
    private readonly RateboxManager rateboxManager;
    private readonly IUiAnalyticsManager uiAnalyticsManager;

    private const string AnalyticsViewName = "rating-feedback-dialog";

    public RatingFeedbackDialog(int rating) {
      this.rating = rating;

      rateboxManager = IoC.Get<RateboxManager>();
      uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();

      Root = UitkScreensManager.Instance.GetDialogAsset<RatingFeedbackDialog>().Instantiate();

      // MaxLength uses the same constant as the counter label, so the limit shown and the limit
      // applied to the field stay in step.
      feedbackInputContainer = new TextFieldContainer(Root.AssertQ("FeedbackInputContainer")) { MultiLine = true, MaxLength = MaxLetterCount };
      feedbackInputContainer.RegisterValueChangedCallback(evt => UpdateLetterCount());

      letterCountLabel = Root.AssertQ<Label>("LetterCountLabel");
      // Called once here so the label shows a count before any edit, e.g. "0 / 200" for an empty
      // field.
      UpdateLetterCount();

      sendButton = Root.AssertQ<Button>("SendButton");
      sendButton.Clicked(SendWithFeedback);

      declineButton = Root.AssertQ<Button>("DeclineButton");
      declineButton.Clicked(SendWithoutFeedback);

      uiAnalyticsManager.SendScreenView(new ViewAddressableViewAnalyticsData(AnalyticsViewName));
    }

    public override void OnEscape() {
      SendWithoutFeedback();
    }

    private void UpdateLetterCount() {
      letterCountLabel.text = $"{feedbackInputContainer.Text.Length} / {MaxLetterCount}";
    }

    private void SendWithFeedback() {
      // The rating goes out before the finish dialog opens; the no-feedback path below shows no
      // finish dialog.
      rateboxManager.SendRating(rating, feedbackInputContainer.Text);
      Close();
      Screens.ShowUitkDialog(new RatingFinishDialog());
    }

    private void SendWithoutFeedback() {
      rateboxManager.SendRating(rating);
      Close();
    }

    protected override void SetUpNavigation(INavigationSetup navigation) {
      Navigation.Default = feedbackInputContainer;
      feedbackInputContainer.Root.Navigation(navigation).Down(sendButton);

      // Left and Right on each button both point to the other one, so any horizontal move toggles
      // between the two.
      sendButton.Navigation(navigation).Up(feedbackInputContainer).Left(declineButton).Right(declineButton);
      declineButton.Navigation(navigation).Up(feedbackInputContainer).Left(sendButton).Right(sendButton);
    }
  }
}
