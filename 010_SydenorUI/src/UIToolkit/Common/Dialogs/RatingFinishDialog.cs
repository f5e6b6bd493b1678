/*
 * Shows the last dialog of the rating flow. A single close button closes it, takes the default
 * focus, and escape does the same. A screen view analytics event is sent when the dialog is
 * constructed.
 */
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs {
  public class RatingFinishDialog : UitkDialog {
    public override VisualElement Root { get; }

    private readonly Button closeButton;
    private readonly IUiAnalyticsManager uiAnalyticsManager;

    private const string AnalyticsViewName = "rating-finished-dialog";

    public RatingFinishDialog() {
      uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();
      Root = UitkScreensManager.Instance.GetDialogAsset<RatingFinishDialog>().Instantiate();
      closeButton = Root.AssertQ<Button>("CloseButton");
      closeButton.Clicked(Close);

      uiAnalyticsManager.SendScreenView(new ViewAddressableViewAnalyticsData(AnalyticsViewName));
    }

    public override void OnEscape() {
      Close();
    }

    protected override void SetUpNavigation(INavigationSetup navigation) {
      // The close button is the only element registered with navigation, so focus has nowhere else
      // to move.
      closeButton.Navigation(navigation);
      Navigation.Default = closeButton;
    }
  }
}
