/*
 * Asks for a star rating using the Button children of StarsList, where the button at index i
 * stands for rating i + 1. Hovering or focusing a star fills it and every star before it, and
 * leaving clears them all. Clicking a star closes the dialog: the top rating is sent at once and a
 * deep link opens the about screen, while lower ratings open the feedback dialog, which sends the
 * rating itself. Declining or escape records a declined rating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Ratebox;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs {
  public class RatingStarsDialog : UitkDialog {
    public override VisualElement Root { get; }

    private const int MaxRating = 5;

    private readonly VisualElement starsList;
    private readonly List<Button> stars;
    private readonly Button declineButton;
    private readonly RateboxManager rateboxManager;
    private readonly DeepLinkProcessor deepLinkProcessor;

    public RatingStarsDialog() {
      rateboxManager = IoC.Get<RateboxManager>();
      deepLinkProcessor = IoC.Get<DeepLinkProcessor>();

      Root = UitkScreensManager.Instance.GetDialogAsset<RatingStarsDialog>().Instantiate();

      starsList = Root.AssertQ("StarsList");
      stars = starsList.Children().OfType<Button>().ToList();
      for (int i = 0; i < stars.Count; i++) {
        // Copied into a per-iteration local so each lambda keeps its own rating; capturing i would
        // give every star the value i has after the loop.
        int rating = i + 1;
        var star = stars[i];
        star.RegisterCallback<PointerEnterEvent>(e => HighlightStars(rating));
        star.RegisterCallback<FocusEvent>(e => HighlightStars(rating));
        star.RegisterCallback<PointerLeaveEvent>(e => ResetStars());
        star.RegisterCallback<FocusOutEvent>(e => ResetStars());
        star.Clicked(() => RatingChanged(rating));
      }

      declineButton = Root.AssertQ<Button>("DeclineButton");
      declineButton.Clicked(NotNow);
    }

    public override void OnEscape() {
      NotNow();
    }

    private void HighlightStars(int rating) {
      for (int i = 0; i < stars.Count; i++) {
        // Example: rating 3 fills the stars at indexes 0, 1 and 2 and clears the rest.
        stars[i].EnableInClassList("full", i < rating);
      }
    }

    private void ResetStars() {
      stars.ForEach(star => star.RemoveFromClassList("full"));
    }

    private void RatingChanged(int rating) {
      Close();

      // On a 5-star rating we open the about screen with the rate button highlighted, no need for a feedback dialog
      if (rating == MaxRating) {
        rateboxManager.SendRating(rating);
        const string scheme = "com.sydenor";
        const string host = "show-about-app";
        const string parameter = "animate-rate-button";
        var deepLinkString = $"{scheme}://{host}?{parameter}=1";
        deepLinkProcessor.ProcessDeepLink(new Uri(deepLinkString), false);
        return;
      }

      Screens.ShowUitkDialog(new RatingFeedbackDialog(rating));
    }

    private void NotNow() {
      rateboxManager.DeclineRating();
      Close();
    }

    protected override void SetUpNavigation(INavigationSetup navigation) {
      // Focus starts on the highest-rated star; Last throws if StarsList has no Button children.
      navigation.Default = stars.Last();
      starsList.ChildrenList().ForEach(x => x.Navigation(navigation).Left(starsList).Right(starsList).Down(declineButton));
      declineButton.Navigation(navigation).Up(stars.Last());
    }
  }
}
