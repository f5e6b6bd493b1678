/*
 * Fills the header of a challenge detail page with a time status line, the exact time, the logo,
 * the description subtitle, a joined tag and attribute chips. Awake resolves the analytics manager
 * from the IoC container, and Initialize wires taps on the subtitle to ShowInfoOverlay. That
 * method records an interaction and pushes the description screen. Populate rewrites every element
 * from the view model, and LayoutMainBoxComponents stacks them vertically and returns the lowest
 * edge used.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Formatting;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.UI.Challenge.Common;
using Sydenor.UI.Common.Content.ContainerViews.DetailPage;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.Logging;
using PeldaRia.UI;
using UnityEngine;
using LabelFactory = Sydenor.UI.Common.Factories.LabelFactory;

namespace Sydenor.UI.GlobalChallenge.Content
{
	public class GlobalChallengeDetailHeaderView : DetailHeaderView<DetailPageHeaderContainer<GlobalChallengeHeaderViewModel>>
	{
		private UILabel exactTimeLabel;
		private UICachedRawImageView logo;

		/// <summary>
		/// This field is set in Awake and is required by ShowInfoOverlay.
		/// </summary>
		private IUiAnalyticsManager uiAnalyticsManager;

		protected override void Initialize()
		{
			base.Initialize();

			exactTimeLabel = LabelFactory.Design3.Create(MainBox, "exactTimeLabel", LabelStyles.Text24, Colors.Design3.Text.Muted);
			logo = UIRect.Create<UICachedRawImageView>(MainBox, "logo");

			subtitleWidget.Action = ShowInfoOverlay;
		}

		protected override void Awake()
		{
			base.Awake();
			uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();
		}

		protected override void Populate()
		{
			var data = ContentContainer.Data;

			SetTopText(ChallengeTimeHelper.GetGlobalChallengeTimeStatusText(data));
			exactTimeLabel.Text = ChallengeTimeHelper.GetGlobalChallengeExactTimeText(data);
			logo.Url = data.LogoUrl;
			SetSubtitle(data.Description);

			// Tags and attributes are cleared before they are added again, so repeated Populate
			// calls do not duplicate them.
			ClearTags();
			if (data.Joined)
			{
				AddJoinedTag();
			}

			ClearAttributes();
			AddAttribute(new RegisteredUsers(data.RegisteredUsersCount));
			AddAttribute(new IncludesOutdoorRides());

			NeedsLayoutChildren = true;
		}

		protected override float LayoutMainBoxComponents()
		{
			var bottomMargin = 0f;
			// bottomMargin is passed by ref, so each layout step places its part below the
			// previous one and moves the running edge down.
			LayoutTopContent(ref bottomMargin);

			exactTimeLabel.TrimSize();
			// The exact time sits on the same line as the status text, 16 units to its right.
			exactTimeLabel.Left = topText.Right + 16;
			exactTimeLabel.Top = topText.Top;

			logo.Size = new Vector2(440, 172);
			logo.Left = topText.Left;
			logo.Top = topText.Bottom + 24;
			// The logo's bottom replaces whatever edge LayoutTopContent left, so the subtitle and
			// attributes start below the logo.
			bottomMargin = logo.Bottom;

			LayoutSubtitle(ref bottomMargin);
			LayoutAttributes(ref bottomMargin);

			return bottomMargin;
		}

		private void ShowInfoOverlay()
		{
			// The interaction is sent before the description screen is pushed.
			uiAnalyticsManager.SendInteraction(this, "show-more");
			var address = new GlobalChallengeDescriptionScreenAddress();
			Screens.Push(address);
		}
	}
}
