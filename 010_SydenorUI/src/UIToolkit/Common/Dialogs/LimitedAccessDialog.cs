/*
 * Shows a limited-access dialog whose text and single action button depend on isPaused: buy
 * content when false, resume content when true. Either button closes the dialog and dispatches a
 * command to show the subscription screen. Closing by escape or through OnClose fires a close
 * analytics event first.
 */
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Common;
using Sydenor.UI.Subscription.Command;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Analytics;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs {
  public class LimitedAccessDialog : UitkDialog {
    public override VisualElement Root { get; }

    private readonly Button buyButton;
    private readonly Button resumeButton;

    public LimitedAccessDialog(bool isPaused) {
      Root = UitkScreensManager.Instance.GetDialogAsset<LimitedAccessDialog>().Instantiate();

      Root.AssertQ<Label>("BuyText").SetDisplay(!isPaused);
      Root.AssertQ<Label>("ResumeText").SetDisplay(isPaused);

      // The picture is loaded from a fixed path under the configured CDN base URL.
      Root.AssertQ<RemoteImage>("Image").Url = $"{AppConfig.Services.CdnUrl}/AppDialogImages/limited_access_dialog_picture.jpg";

      buyButton = Root.AssertQ<Button>("BuyButton");
      buyButton.SetDisplay(!isPaused);
      // Both buttons run the same handler and differ only in the string passed to Clicked.
      buyButton.Clicked(GotToSubscription, "limitedaccessdialog/buy");
      resumeButton = Root.AssertQ<Button>("ResumeButton");
      resumeButton.SetDisplay(isPaused);
      resumeButton.Clicked(GotToSubscription, "limitedaccessdialog/resume");
    }

    void GotToSubscription() {
      Close();
      UIController.Instance.AppCommandDispatcher.Dispatch(new ShowSubscriptionCommand());
    }

    public override void OnEscape() {
      FireCloseAnalytics();
      Close();
    }

    public override void OnClose() {
      FireCloseAnalytics();
      base.OnClose();
    }

    private void FireCloseAnalytics() {
      // The screen is looked up from the panel Root is on, which is why both callers run this
      // ahead of closing.
      var screen = UitkScreen.GetScreen(Root.panel);
      IoC.Get<IUiAnalyticsManager>().FireAnalytics("limitedaccessdialog/close", "limitedaccessdialog/close", screen).AsyncCall();

    }
  }

}
