/*
 * Shows the action row of a challenge detail page. It has a join button, a more-info link button
 * and, for users who have joined, a rounded panel with the current stage's badge, its qualifying
 * distance and the user's contributed distance against the target. Initialize builds every element
 * with the panel and the join button hidden. Populate sets visibility from the view model's Joined
 * and IsCompleted flags, fills the texts and requests layout. LayoutChildren then places the parts
 * left to right, and the more-info button follows whichever of the panel or the join button is
 * shown. The component added in Awake performs registration and opens the web link.
 */
using Sydenor.UI.Common;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Content.ContainerViews.DetailPage;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.GlobalChallenge.Content.ControlComponents;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.GlobalChallenge.Content
{
	public class GlobalChallengeDetailActionButtonsView : ActionButtonsView<DetailPageButtonsContainer<GlobalChallengeButtonsViewModel>>
	{
		private const float PreferredInfoWrapperHeight = 120;
		private const float StageImageSize = 80;
		private const float StageDescWidth = 280;
		private const float CommonSpace = 40;

		/// <summary>
		/// The bottom margin reuses the stage image size, 80 units.
		/// </summary>
		protected override float BottomMargin => StageImageSize;

		private SimpleButton joinButton;
		private SimpleButton moreInfoButton;

		private UIView infoWrapper;
		private UICachedRawImageView stageImage;
		private UIImageLabel stageContributedLabel;
		private UILabel stageTargetLabel;
		private UILabel stageTargetDescriptionLabel;

		private GlobalChallengeButtonsControlComponent controlComponent;

		/// <summary>
		/// Initialize hands controlComponent.RegisterToChallengeAsync to the join button, so
		/// controlComponent must already be set when Initialize runs.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			controlComponent = AddComponent<GlobalChallengeButtonsControlComponent>();
		}

		protected override void Initialize()
		{
			base.Initialize();

			infoWrapper = UIView.Create<UIView>(scrollView.Content.transform, "infoWrapper");
			infoWrapper.BackgroundColor = Colors.Design3.Background.Canvas;
			// The panel stays hidden until Populate finds the user has joined a challenge that is
			// not yet completed.
			infoWrapper.Active = false;

			stageImage = UIRect.Create<UICachedRawImageView>(infoWrapper.transform, "stageImage");
			stageImage.Size = new Vector2(StageImageSize, StageImageSize);
			// The image starts transparent and turns white only when its Loaded event fires, so
			// nothing shows until a badge has arrived.
			stageImage.Color = Colors.Clear;
			stageImage.Loaded += () => stageImage.Color = Colors.White;

			stageContributedLabel = LabelFactory.Design3.CreateImageLabel(infoWrapper.transform, "stageContributedLabel", LabelStyles.Text28Bold, Colors.Design3.Text.Accent, null, "Images/Design3/icon-distance");
			stageContributedLabel.Image.Color = Colors.Design3.Text.Accent;

			stageTargetLabel = LabelFactory.Design3.Create(infoWrapper.transform, "stageContributedLabel", LabelStyles.Text28Bold, Colors.Design3.Text.Muted);

			stageTargetDescriptionLabel = LabelFactory.Design3.Create(infoWrapper.transform, "stageTargetDescriptionLabel", LabelStyles.Text20Bold, Colors.Design3.Text.Muted);

			var icon = Resources.Load<Sprite>("Images/Design3/icon-hyperlink");

			joinButton = AddButton("joinButton", ButtonStyles.Accent.Jumbo, I18n.Get("GlobalChallengeDetailJoinChallengeButton"), Resources.Load<Sprite>("Images/Design3/icon-user_plus"), null, controlComponent.RegisterToChallengeAsync);
			joinButton.Active = false;
			moreInfoButton = AddButton("moreInfoButton", ButtonStyles.Tertiary.XLargeHyperlink, I18n.Get("GlobalChallengeDetailMoreInfoButton"), icon);
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();

			infoWrapper.Position = Vector2.zero;
			infoWrapper.Height = PreferredInfoWrapperHeight;
			// A radius of half the height (60 for a height of 120) gives the panel fully rounded
			// ends.
			infoWrapper.SetCornerRadius(PreferredInfoWrapperHeight / 2);

			stageContributedLabel.TrimSize();
			stageTargetDescriptionLabel.TrimSize(StageDescWidth);

			stageImage.Left = CommonSpace;
			stageImage.CenterY = infoWrapper.CenterY;

			// Worked example: the image sits at Left 40 with width 80, so its Right is 120 and the
			// description starts at 120 + 20 + 4 = 144.
			stageTargetDescriptionLabel.Left = stageImage.Right + CommonSpace / 2f + 4;
			stageTargetDescriptionLabel.CenterY = stageImage.CenterY;

			// The contributed and target labels are chained with no gap so they read as one
			// "contributed / target" text.
			stageContributedLabel.Left = stageTargetDescriptionLabel.Right + CommonSpace;
			stageContributedLabel.CenterY = stageTargetDescriptionLabel.CenterY;

			stageTargetLabel.Left = stageContributedLabel.Right;
			stageTargetLabel.CenterY = stageContributedLabel.CenterY;

			// The panel width is the sum of the measured parts plus a fixed 184, so it grows with
			// the label texts.
			infoWrapper.Width = 184 + stageImage.Width + stageTargetDescriptionLabel.Width + stageContributedLabel.Width + stageTargetLabel.Width;

			// Placement depends on the Active flags set in Populate: after the panel with a 40
			// gap, otherwise after the join button with a 24 gap, otherwise at 0 when neither is
			// shown.
			moreInfoButton.Left = infoWrapper.Active ? infoWrapper.Right + CommonSpace : (joinButton.Active ? joinButton.Right + CommonSpace / 2f + 4 : 0);
		}

		protected override void Populate()
		{
			base.Populate();

			var vm = ContentContainer.Data;

			// Without data the method returns before touching visibility, so the elements keep
			// their previous state.
			if (vm == null)
			{
				return;
			}

			// Joined and not completed shows the panel, not joined and not completed shows the
			// join button, and a completed challenge shows neither.
			infoWrapper.Active = vm.Joined && !vm.IsCompleted;
			joinButton.Active = !vm.Joined && !vm.IsCompleted;
			// The URL is replaced only when non-empty, so an empty value leaves any badge already
			// loaded in place.
			if (!string.IsNullOrEmpty(vm.StageBadgeUrl))
			{
				stageImage.Url = vm.StageBadgeUrl;
			}
			stageTargetDescriptionLabel.Text = I18n.Get("GlobalChallengeDetailLabelContributed", Units.FormatDistance(vm.MetersPerTierToQualify, vm.UnitSystem));
			stageTargetDescriptionLabel.TrimSize(StageDescWidth);
			// The null fallback keeps the label from receiving a null text.
			stageContributedLabel.Text = Units.FormatDistance(vm.CurrentStageUserContributedMeters, vm.UnitSystem) ?? "";
			stageContributedLabel.TrimSize();
			stageTargetLabel.Text = " / " + Units.FormatDistance(vm.MetersPerTierToQualify, vm.UnitSystem);
			stageTargetLabel.TrimSize();

			// The lambda captures this populate's vm, so the link opens the WebUrl from the latest
			// data.
			moreInfoButton.Action = () => controlComponent.OpenMoreInfoUrl(vm.WebUrl);

			NeedsLayoutChildren = true;
		}

		protected override List<Node> GetNodes(UINavigation navigation)
		{
			// Both buttons are registered with navigation, but only active ones are returned, so a
			// hidden join button is never a focus target.
			return new List<Node>
			{
				navigation.Add(joinButton.ButtonComponent),
				navigation.Add(moreInfoButton.ButtonComponent),
			}.Where(item => item.Rect.Active).ToList();
		}
	}
}
