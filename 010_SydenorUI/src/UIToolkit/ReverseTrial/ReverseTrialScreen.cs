using System;
using System.Threading.Tasks;
using PeldaRia.Utils;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ReverseTrial
{
	/// <summary>
	/// Overlay screen that offers a subscription or day pass once the trial distance runs out, then
	/// walks through the purchase check and its confirmation.
	/// </summary>
	public class ReverseTrialScreen
		: UitkScreen, IScaling<DashboardScaling>
	{
		public enum Variant
		{
			StartUp,
			NoMetersLeft,
			ActivityNotAllowed,
		}
		
		public event Action CancelClicked;

		const string SubscriptionStageClassName = "reverse-trial--subscription-stage";

		ReverseTrialScreenController controller;
		
		VisualElement screenBackground;
		Label titleLabel;
		Label descriptionLabel;
		Image qrCodeImage;
		Label infoTitleLabel;
		Label infoDescriptionLabel;
		Button[] ctaButtons;
		Button buyButton;
		Button alreadyPaidButton;
		Button refreshButton;
		Button continueButton;
		Button maybeLaterButton;
		Button endRideButton;

		public override string AnalyticName => "reverse-trial";

		/// <summary>
		/// The controller is stored before LoadViews runs, because the button handlers bound there
		/// point at its methods.
		/// </summary>
		protected override UitkScreenController CreateController()
		{
			return controller = gameObject.AddComponent<ReverseTrialScreenController>();
		}

		protected override void Awake()
		{
			base.Awake();
			IsOverlayScreen = true;
		}

		public override void OnEscape()
		{
			Cancel();
		}

		public void Set(Variant variant)
		{
			controller.Set(variant);
		}

		protected override void LoadViews()
		{
			base.LoadViews();
			screenBackground = root.AssertQ("ScreenBackground");
            titleLabel = root.AssertQ<Label>("Title");
            descriptionLabel = root.AssertQ<Label>("Description");
            qrCodeImage = root.AssertQ<Image>("QRCode");
            var infoBox = root.AssertQ("InfoBox");
            infoTitleLabel = infoBox.AssertQ<Label>("InfoTitle");
            infoDescriptionLabel = infoBox.AssertQ<Label>("InfoDescription");
            buyButton = infoBox.AssertQ<Button>("BuyButton");
            buyButton.AsyncClicked(controller.OpenAccountPortalAsync, "buy");
            alreadyPaidButton = infoBox.AssertQ<Button>("AlreadyPaidButton");
            alreadyPaidButton.AsyncClicked(controller.RefreshSubscriptionAsync, "already-paid");
            refreshButton = infoBox.AssertQ<Button>("RefreshButton");
            refreshButton.AsyncClicked(controller.RefreshSubscriptionAsync, "refresh");
            continueButton = infoBox.AssertQ<Button>("ContinueButton");
            continueButton.Clicked(Close, "continue-riding");
            // Exactly one of these call-to-action buttons is visible at a time; ShowCtaButton
            // hides the rest.
            ctaButtons = new[]
            {
	            buyButton,
	            alreadyPaidButton,
	            refreshButton,
	            continueButton
            };
            maybeLaterButton = root.AssertQ<Button>("MaybeLaterButton");
            maybeLaterButton.Clicked(Cancel, "maybe-later");
            endRideButton = root.AssertQ<Button>("EndRideButton");
            endRideButton.Clicked(Cancel, "end-ride");
        }

		/// <summary>
		/// Focus starts on whichever call-to-action is visible, then falls back to Maybe later and
		/// End ride; every button can reach every other in all four directions.
		/// </summary>
		protected override void SetUpNavigation(INavigationSetup navigation)
		{
			navigation.Default = ctaButtons.AsTargetOptions()
				.Then(maybeLaterButton)
				.Then(endRideButton);
			
			var allButtons = ctaButtons.AsTargetOptions()
				.Or(maybeLaterButton)
				.Or(endRideButton);

			allButtons.AllTargets.ForEach(x => x
				.Navigation(navigation)
				.Left(allButtons)
				.Right(allButtons)
				.Up(allButtons)
				.Down(allButtons));
		}

		public void ShowOffer(
			string title,
			string description,
			string infoTitle,
			string infoDescription,
			string qrCodeUrl,
			bool isInTraining,
			bool messageIsNegative)
		{
			// A screen that earlier reached the subscription stage must drop that style before the
			// offer is shown again.
			screenBackground.RemoveFromClassList(SubscriptionStageClassName);
			titleLabel.text = title.ToUpper();
			titleLabel.EnableInClassList("negative", messageIsNegative);
			titleLabel.EnableInClassList("default", !messageIsNegative);
			descriptionLabel.SetTextOrHide(description);
            qrCodeImage.image = QRCodeUtils.GetQRTexture(qrCodeUrl, false);
            infoTitleLabel.text = infoTitle;
            infoDescriptionLabel.text = infoDescription;
            
            // Exactly one of Maybe later and End ride is visible, depending on whether a ride is
            // in progress; both call Cancel.
            maybeLaterButton.SetDisplay(!isInTraining);
            endRideButton.SetDisplay(isInTraining);
            // Desktop users can open the portal directly, while other platforms pay through the QR
            // code and then confirm with Already paid.
            ShowCtaButton(global::PeldaRia.Common.Platform.IsDesktop ? buyButton : alreadyPaidButton);
		}

		public void ShowSubscriptionCheck()
		{
			ShowSubscriptionStage(
				I18n.Get("ReverseTrialSubscriptionNeedConfirm"),
				I18n.Get("ReverseTrialSubscriptionVisit"));
			ShowCtaButton(refreshButton);
		}

		public void ShowSubscriptionConfirmed()
		{
			ShowSubscriptionStage(
				I18n.Get("ReverseTrialSubscriptionAllSet"),
				I18n.Get("ReverseTrialSubscriptionSuccess"));
			ShowCtaButton(continueButton);
		}

		/// <summary>
		/// Returns true only when the highlighted Try again button was chosen; Cancel or any
		/// non-bool result counts as false.
		/// </summary>
		public async Task<bool> AskToRetrySendingDistance()
		{
			var dialog = new SimpleUitkDialog(
				I18n.Get("ErrorInternetConnection"),
				null,
				new SimpleUitkDialog.ButtonDefinition(
					SimpleUitkDialog.ButtonStyle.Alternative,
					I18n.Get("RatingCancel"),
					null,
					true,
					false),
				new SimpleUitkDialog.ButtonDefinition(
					SimpleUitkDialog.ButtonStyle.Highlight,
					I18n.General.Get("tryAgainButton", true),
					null,
					true,
					true));
			ShowDialog(dialog, false);
			var result = await dialog.Lifetime.Task;
			return result is bool shouldRetry && shouldRetry;
		}

		/// <summary>
		/// The QR code and description are not needed at this stage, so the shared title replaces
		/// the offer text and the description is hidden.
		/// </summary>
		void ShowSubscriptionStage(string infoTitle, string infoDescription)
		{
			screenBackground.AddToClassList(SubscriptionStageClassName);
			titleLabel.text = I18n.Get("ReverseTrialSubscriptionTitle").ToUpper();
			descriptionLabel.SetTextOrHide(null);
            infoTitleLabel.text = infoTitle;
            infoDescriptionLabel.text = infoDescription;
		}

		void ShowCtaButton(Button button)
		{
			foreach (var btn in ctaButtons)
			{
				btn.SetDisplay(btn == button);
			}
			
			// Focus has to be reset because the button that held it may just have been hidden.
			RefreshOrFocusDefault();
		}
		
		/// <summary>
		/// The screen closes before listeners are told, so any screen they open comes after this
		/// overlay is gone.
		/// </summary>
		void Cancel()
		{
			Close();
			CancelClicked?.Invoke();
		}
	}
}
