/*
 * Draws a long-term challenge tile. Initialize builds fixed widgets: joined and done tags, labels
 * for registered users and time to end, a join button, and a stage progress bar. Set fills them
 * from the challenge data and switches each one on or off. Set also points the tile at the
 * challenge detail page and subscribes a click handler that asks the control component, added in
 * Awake, to show the one-time explanation screen. LayoutChildren builds the layout from the bottom
 * up: labels and join button on a bottom row, the progress bar above the button, and the title
 * above the bar.
 */
using Sydenor.Backend.ContentProvider;
using System;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.LongTermChallenge.Tiles.Widgets;
using Sydenor.UI.Common.Tiles.Widgets;
using Sydenor.Backend.Translation;
using Sydenor.Backend.LongTermChallenge;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.Backend.LongTermChallenge.Content.Container;
using static Sydenor.Backend.ContentProvider.AddressRegistry;
using PeldaRia.UI;
using UnityEngine;
using PeldaRia.Utils.Units;
using PeldaRia.Utils;

namespace Sydenor.UI.LongTermChallenge.Tiles
{
	public class LongTermChallengeTileView : AdvancedTileView, ISettableTile<LongTermChallengeTileContainer>
	{
		private LongTermChallengeTileControlComponent controlComponent;
		private TileTagView joinedTag;
		private TileTagView doneTag;
		private UIImageLabel registeredUsersLabel;
		private UIImageLabel endsInLabel;
    
		private SimpleButton joinButton;

		private LongTermChallengeProgressView progressView;
		
		public new LongTermChallengeTileContainer Data
		{
			get => base.Data as LongTermChallengeTileContainer;
			set => base.Data = value;
		}

		protected override void Awake()
		{
			base.Awake();

			controlComponent = AddComponent<LongTermChallengeTileControlComponent>();
		}

		protected override void Initialize()
		{
			base.Initialize();
			
			joinedTag = AddTag("Images/Design3/icon-yes", I18n.Get("JoinedTag").ToUpper(), Colors.Design3.NonContextual.Eucalyptus.Default, Colors.Design3.NonContextual.DarkInkBlue.Default, Colors.Design3.NonContextual.DarkInkBlue.Default);
			doneTag = AddTag("Images/Design3/icon-yes", I18n.Get("DoneTag").ToUpper(), Colors.Design3.NonContextual.JonquilYellow.Default, Colors.Design3.NonContextual.DarkInkBlue.Default, Colors.Design3.NonContextual.DarkInkBlue.Default);

			registeredUsersLabel = ImageLabelFactory.Design3.Create(transform, "registeredUsersLabel", LabelStyles.Text24Bold, Resources.Load<Sprite>("Images/Design3/icon-user-check"), Colors.Design3.Text.Default);
			registeredUsersLabel.Image.Size = new Vector2(40, 40);
			
			endsInLabel = ImageLabelFactory.Design3.Create(transform, "endsInLabel", LabelStyles.Text24Bold, Resources.Load<Sprite>("Images/Design3/icon-clock-outline"), Colors.Design3.Text.Default);
			endsInLabel.Image.Size = new Vector2(40, 40);
			
			joinButton = ButtonFactory.Design3.Create(transform, "joinButton", ButtonStyles.Accent.Large, I18n.Get("LongTermChallengeJoinButton"));
			// The join button is for display only. It takes no navigation, interaction or pointer
			// raycasts itself.
			joinButton.DisableNavigation();
			joinButton.Interactable = false;
			joinButton.RaycastTarget = false;

			progressView = UIRect.Create<LongTermChallengeProgressView>(transform);
			progressView.name = "progressView";
		}

		public void Set(LongTermChallengeTileContainer dataContainer, UnitSystem unitSystem)
		{
			var challenge = dataContainer.Data.Data;
			
			SetDetailPageAddress(DetailAddress.LongTermChallenge.Page);
			// The handler captures the challenge from this call and passes its title, description
			// and main reward to the explanation screen.
			OnButtonClick += () =>
			{
				controlComponent.TryShowExplanation(challenge.Title, challenge.Description, challenge.GetMainReward());
			};

			SetTitle(challenge.Title);
			backgroundImage.Url = challenge.ImageUrl;
			
			registeredUsersLabel.Text = challenge.RegisteredUsersCount.ToString();
			endsInLabel.Text = GetChallengeEndText(challenge);
			
			// The join button shows only while the user has not joined and the challenge has not
			// ended.
			joinButton.Active = !challenge.UserData.HasJoined && challenge.HasEnded() == false;

			// The joined and done tags never show together; once every stage is completed, only
			// the done tag is visible.
			joinedTag.Active = challenge.UserData.HasJoined && !challenge.UserCompletedAllStages();
			doneTag.Active = challenge.UserCompletedAllStages();
			
			progressView.SetStages(challenge.Stages);
			progressView.Value = challenge.GetUserChallengeProgressValue();

			var currentStage = challenge.GetCurrentStage();
			var progressText = "";

			// The progress text is chosen in order: all stages completed, then current stage
			// completed, then "ride stage N", where N is the 1-based index (a current stage at
			// index 2 shows 3).
			if (challenge.UserCompletedAllStages())
			{
				progressText = I18n.Get("LongTermChallengeAllStagesCompleted");
			}
			else if (challenge.UserCompletedStage(currentStage.Id))
			{
				progressText = I18n.Get("LongTermChallengeCurrentStageCompleted");
			}
			else
			{
				progressText = I18n.Get("LongTermChallengeRideStageNow", challenge.Stages.IndexOf(currentStage) + 1);
			}
			
			progressView.SetProgressText(progressText);

			// Ended challenges keep their progress text but hide the progress panel.
			if (challenge.HasEnded())
			{
				progressView.HideProgressPanel();
			}
			
			NeedsLayoutChildren = true;
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();
			
			registeredUsersLabel.TrimSize();
			// The bottom row sits 48 units in from the left and bottom edges, and the end label
			// follows 32 units right of the user count.
			registeredUsersLabel.Left = 48;
			registeredUsersLabel.Bottom = Height - 48;

			endsInLabel.TrimSize();
			endsInLabel.Left = registeredUsersLabel.Right + 32;
			endsInLabel.Bottom = registeredUsersLabel.Bottom;

			joinButton.SetPreferredSize();
			joinButton.Right = Width - 48;
			joinButton.CenterY = registeredUsersLabel.CenterY;
			
			// Width minus 96, centered, leaves a 48-unit margin on each side to match the row
			// below. The bar sits 32 units above the join button.
			progressView.Width = Width - 96;
			progressView.SetPreferredHeight(8);
			progressView.CenterX = Width / 2;
			progressView.Bottom = joinButton.Top - 32;
			
			titleLabel.Bottom = progressView.Top - 24;
		}

		/// <summary>
		/// Before the end date, the label shows the remaining time as EndDate converted to UTC
		/// minus the current UTC time, abbreviated; afterwards it shows a fixed ended label.
		/// </summary>
		private static string GetChallengeEndText(LongTermChallengeData challenge)
		{
			if (challenge.HasEnded() == false)
			{
				return I18n.Get("ChallengeTileViewChallengeEndsInLabel", TimeTextHelper.Abbreviate(challenge.EndDate.ToUniversalTime() - DateTime.UtcNow));
			}
			else
			{
				return I18n.Get("ChallengeTileViewChallengeEndedLabel");
			}
		}
	}
}
