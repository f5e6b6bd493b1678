/*
 * Draws the weekly goals summary tile: a title, a subtitle and background chosen by goal state,
 * and a drop shadow. Set picks one of three states in priority order: something to collect, all
 * goals claimed, or goals remaining. LayoutChildren stacks the title and subtitle from the
 * top-left inset and offsets a tile-sized shadow by 12 units. LayoutBackground clears the
 * background color and pins the background image at the small tile size.
 */
using System;
using System.Linq;
using UnityEngine;
using PeldaRia.UI;
using PeldaRia.Utils.Drawing;
using PeldaRia.Utils.Units;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.Backend.Translation;
using Sydenor.Backend.WeeklyGoal.Model;
using Sydenor.Backend.WeeklyGoal.Content;

namespace Sydenor.UI.Quest.Tiles
{
	public class WeeklyGoalsTileView: BaseTileView, ISettableTile<WeeklyGoalsTileContainer>
	{
		private const string CollectRewardImage = "Images/Design3/WeeklyGoals/collectRewardBackground";
		private const string AllTasksDoneImage = "Images/Design3/WeeklyGoals/allDoneBackground";
		private const string TasksRemainingImage = "Images/Design3/WeeklyGoals/tasksToDoBackground";
    
		private const float InsetHorizontal = 16;
		private const float InsetVertical = 24;

		/// <summary>
		/// Created lazily on first use and kept in a static field, so every instance shares one
		/// texture: a 1-pixel-wide vertical gradient as tall as a small tile, between two shadow
		/// colors.
		/// </summary>
		private static Texture2D ShadowGradientTexture => shadowGradientTexture ?? (shadowGradientTexture = Graphics2DUtils.CreateVerticalLinearGradientTexture(1, (int)Measures.Tiles.SmallTileSize.y, new Color[] { Colors.Design3.CollectionShadow1, Colors.Design3.CollectionShadow2 }));

		private static Texture2D shadowGradientTexture;
    
		private UIRawImageView shadow;
    
		private UILabel titleLabel;
		private UILabel subtitleLabel;
		private UIImage icon;

		private static Texture2D backgroundTexture;
		private UIRawImageView background;
    
		public new WeeklyGoalsTileContainer Data
		{
			get => base.Data as WeeklyGoalsTileContainer;
			set => base.Data = value;
		}
    
		protected override void Initialize()
		{
			base.Initialize();

			// With masking off, the shadow, which is as large as the tile and offset by 12, can
			// extend past the tile's edges.
			MaskChildren = false;
			backgroundGradient.Active = false;

			titleLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Display32.With(fontStyle: TMPro.FontStyles.UpperCase), Colors.Design3.Text.Default, I18n.Get("WeeklyGoalsTitle"));
			titleLabel.Alignment = TextAnchor.MiddleLeft;
			
			subtitleLabel = LabelFactory.Design3.Create(transform, "subtitleLabel", LabelStyles.Text18Bold, Colors.Design3.Text.Default);
			subtitleLabel.Alignment = TextAnchor.MiddleLeft;
			subtitleLabel.OverflowMode = TMPro.TextOverflowModes.Ellipsis;

			shadow = UIRect.Create<UIRawImageView>(transform, "shadow");
			shadow.Texture = ShadowGradientTexture;
			// Moving the shadow to first sibling draws it behind the other children.
			shadow.SetAsFirstSibling();
		}
		
		public void Set(WeeklyGoalsTileContainer dataContainer, UnitSystem unitSystem)
		{
			SetDetailPageAddress(new WeeklyGoalsDetailScreenAddress());
			
			var goals = dataContainer.Data.Data;
			var hasReward = dataContainer.Data.RewardClaimable;

			// The collect state wins if any goal is claimable or the overall reward is claimable.
			var hasClaimableGoals = goals.Any(g => g.IsClaimable) || hasReward;
			// Counts goals that are neither claimable nor completed (CompletedAt still at
			// MinValue). This is the number passed to the remaining-goals text.
			var completedGoals = goals.Count(g => g.IsClaimable == false && g.CompletedAt == DateTime.MinValue);
			// TrueForAll returns true on an empty list, so an empty goal list with no reward shows
			// the all-completed state.
			var allGoalsClaimed = goals.TrueForAll(g => g.CompletedAt > DateTime.MinValue);
			
			if (hasClaimableGoals)
			{
				backgroundImage.Texture = Resources.Load<Texture>(CollectRewardImage);

				subtitleLabel.Text = I18n.Get("WeeklyGoalsRewardToCollect");
				subtitleLabel.Color = Colors.Design3.Text.Accent;
			}
			else if (allGoalsClaimed)
			{
				backgroundImage.Texture = Resources.Load<Texture>(AllTasksDoneImage);
				
				subtitleLabel.Text = I18n.Get("WeeklyGoalsAllGoalsCompleted");
				subtitleLabel.Color = Colors.Design3.Text.Muted;
			}
			else
			{
				backgroundImage.Texture = Resources.Load<Texture>(TasksRemainingImage);
				
				subtitleLabel.Text = I18n.Get("WeeklyGoalsGoalsRemaining", completedGoals);
				subtitleLabel.Color = Colors.Design3.Text.Default;
			}
			
			NeedsLayoutChildren = true;
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();
			
			titleLabel.TrimSize(Width - InsetHorizontal * 2);
			// The title is trimmed to the inner width and capped at 64 units tall. The subtitle
			// sits 8 units below it.
			titleLabel.Height = Mathf.Min(titleLabel.Height, 64);
			titleLabel.Left = InsetHorizontal;
			titleLabel.Top = InsetVertical;

			subtitleLabel.TrimSize(Width - InsetHorizontal * 2);
			subtitleLabel.Left = InsetHorizontal;
			subtitleLabel.Top = titleLabel.Bottom + 8;

			shadow.Size = this.Size;
			shadow.Top = 12;
			shadow.Left = 12;
		}

		protected override void LayoutBackground()
		{
			base.LayoutBackground();
			
			BackgroundColor = Colors.Clear;
			// The image is fixed at the small tile size from the top-left corner, whatever the
			// tile's actual size.
			backgroundImage.Size = new Vector2(Measures.Tiles.SmallTileSize.x, Measures.Tiles.SmallTileSize.y);
			backgroundImage.Top = 0;
			backgroundImage.Left = 0;
		}
	}
}
