/*
 * Shows a challenge's overall progress card: a bar from the user's current meters toward the last
 * stage's target, with stage icons and a goal label. The controller added in Awake supplies the
 * user profile whose unit system formats both distances. Populate records the stage count before
 * handing the stages to the bar, because the icon-size callback reads that count. The card's
 * background carries a Selectable, which is the view's single navigation node.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Content.ContainerViews;
using Sydenor.UI.Common.Content.ContainerViews.DetailPage;
using Sydenor.UI.Common.Navigation;
using static Sydenor.UI.Common.Navigation.Node;
using Sydenor.UI.GlobalChallenge.Tiles.Widgets;
using PeldaRia.UI;
using PeldaRia.UI.Controller;
using UnityEngine;
using UnityEngine.UI;
using LabelFactory = Sydenor.UI.Common.Factories.LabelFactory;
using Colors = Sydenor.UI.Common.Consts.Colors;
using LabelStyles = Sydenor.UI.Common.Styles.LabelStyles;

namespace Sydenor.UI.GlobalChallenge.Content
{
	public class GlobalChallengeDetailProgressView : SingleDataContainerView<GlobalChallengeProgressContainer>
	{
		private UIView progressBackground;
		private GlobalChallengeProgressView progressView;
		private UILabel goalLabel;
		private GlobalChallengeDetailProgressViewController controller;

		/// <summary>
		/// This value is read by GetStageIconSize and updated in Populate before SetStages runs.
		/// </summary>
		private int stagesCount;

		protected override void Awake()
		{
			base.Awake();

			controller = AddComponent<GlobalChallengeDetailProgressViewController>();
		}

		protected override void Initialize()
		{
			base.Initialize();

			SetTitles(I18n.Get("GlobalChallengeDetailProgressTitle"), null);

			progressBackground = UIRect.Create<UIView>(transform).Name("progressBackground");
			progressBackground.BackgroundColor = Colors.Design3.Background.Canvas;
			progressBackground.AddComponent<Selectable>();
			goalLabel = LabelFactory.Design3.Create(progressBackground.transform, "goalLabel", LabelStyles.Text28, Colors.Design3.Text.Subtle);
			progressView = UIRect.Create<GlobalChallengeProgressView>(progressBackground.transform).Name("progressView");
		}

		public void SetStages(List<GlobalChallengeStageData> stages)
		{
			progressView.SetStages(stages, GetStageIconSize);
		}

		/// <summary>
		/// Only the final stage gets a larger icon. With 4 stages, index 3 returns 96×96 and
		/// indexes 0 to 2 return 64×64.
		/// </summary>
		private Vector2 GetStageIconSize(int index)
		{
			if (index + 1 == stagesCount)
			{
				return new Vector2(96, 96);
			}

			return new Vector2(64, 64);
		}

		protected override void Populate()
		{
			base.Populate();

			var vm = ContentContainer.Data;

			stagesCount = vm.Stages.Count;

			var userMeters = vm.CurrentMeters;
			// The goal is the last stage's target, so Populate needs at least one stage;
			// Enumerable.Last throws on an empty list.
			var goalMeters = vm.Stages.Last().TargetMeters;
			SetStages(vm.Stages);

			goalLabel.Text = Units.FormatDistance(goalMeters, controller.User.UnitSystem);
			// Example: 25,000 m reached against a 100,000 m goal gives a bar value of 0.25.
			progressView.Value = (float)(userMeters / goalMeters);

			var userMetersText = Units.FormatDistance(userMeters, controller.User.UnitSystem);
			progressView.SetProgressText(userMetersText);

			NeedsLayoutChildren = true;
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();

			// The card has a fixed height, and the inner background takes 226 of it starting 70
			// from the top.
			Height = 375;

			progressBackground.Size = new Vector2(Width - 2 * LeftMargin, 226);
			progressBackground.Left = LeftMargin;
			progressBackground.Top = 70;

			goalLabel.TrimSize();
			progressView.SetPreferredHeight(32);
			// Worked numbers: the bar starts at 64 and the label starts 112 after the bar's end,
			// so the label's right edge lands at the background width minus 64.
			progressView.Width = progressBackground.Width - goalLabel.Width - 240;
			progressView.Left = 64;
			progressView.Bottom = progressBackground.Height - 64;

			goalLabel.Left = progressView.Right + 112;
			goalLabel.Bottom = progressView.Bottom;

			// The bar's width has just changed, so it is asked to lay out its own children again.
			progressView.NeedsLayoutChildren = true;
		}

		public override bool HasNodes()
		{
			// This always reports nodes, because the background is focusable regardless of the
			// data.
			return true;
		}

		public override Node.NavBox GetBorderNodes(UINavigation navigation)
		{
			var surroundings = base.GetBorderNodes(navigation);
			var background = navigation.Add(progressBackground.GetComponent<Selectable>());
			// All four border entries point to the background, so entering the card from any side
			// focuses it.
			return new Node.NavBox(background, background, background, background, box: surroundings);
		}

		public override void Navigation(UINavigation navigation, Node.NavBox surroundings)
		{
			var background = navigation.Add(progressBackground.GetComponent<Selectable>());
			// Only up and down are linked to the surrounding rects; left and right are left unset.
			background.Up(surroundings.TopRect);
			background.Down(surroundings.BottomRect);
		}
	}
}
