/*
 * Shows a long-term challenge as a map image with one marker per stage, lines joining consecutive
 * stages, a preview panel for the selected stage with its route tile, and a horizontally scrolling
 * row of reward columns. Set rebuilds all of this from a loaded container. SelectStage updates
 * marker highlight, draw order and the preview, and SwitchStage steps through stages with
 * wrap-around. Stage positions are stored as fractions of the map texture and converted to element
 * coordinates by RelativeMapPosToAbs, which both marker placement and line drawing use, so neither
 * runs until data is set and the map texture has loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Basic;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.LongTermChallenge;
using Sydenor.Backend.LongTermChallenge.Content.Container;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
	public class LongTermChallengeMap : DetailContainerScript
	{
		private readonly IRouteManager routeManager;

		private readonly VisualTreeAsset mapStageAsset;

		private readonly BasicRemoteImage mapImage;

		private readonly VisualElement stagePreview;

		private readonly RouteTile routeTile;

		private readonly RemoteImage routeStageIcon;

		private readonly Label routeOpenInfo;

		private readonly LoadingSpinner routeSpinner;

		private readonly Button previousStage;

		private readonly Button nextStage;

		private readonly Label stageName;

		private readonly Label stageCompletionDescription;

		private readonly VisualTreeAsset rewardAsset;

		private readonly ScrollView rewardsScrollView;

		private readonly Label rewardDone;

		private readonly Label rewardTotal;

		private readonly VisualElement leftIndicator;

		private readonly VisualElement rightIndicator;

		private readonly VisualElement rewardsList;

		private readonly VisualElement progressBackground;

		private readonly VisualElement progressValue;

		/// <summary>
		/// Stays null until Set runs; SwitchStage, RenderMapContent and AlignMapStages return early
		/// while it is null.
		/// </summary>
		private LongTermChallengeData data;

		/// <summary>
		/// May be null or an id with no matching stage, in which case the preview panel is hidden.
		/// </summary>
		private string selectedStageId;

		/// <summary>
		/// Replaced on every selection so that a route load for a previously selected stage is
		/// cancelled and cannot overwrite the tile.
		/// </summary>
		private CancellationTokenSource routeTileLoadCts;

		/// <summary>
		/// Kept in the same order as data.Stages because Set builds it from the zipped stage list.
		/// </summary>
		private readonly List<LongTermChallengeMapStage> mapStages = new List<LongTermChallengeMapStage>();

		public LongTermChallengeMap(VisualElement root, LongTermChallengeMapContainer container)
			: this(root)
		{
			InitContainer(container);
		}

		public LongTermChallengeMap(VisualElement root)
			: base(root)
		{
			RegisterContainerLoaded<LongTermChallengeMapContainer>(Set);
			routeManager = IoC.Get<IRouteManager>();
			mapImage = root.AssertQ<BasicRemoteImage>("MapImage");
			// The first child of the map image is used as the marker template; Clear then removes
			// it so only markers added in Set remain.
			mapStageAsset = mapImage[0].GetTemplate();
			mapImage.Clear();
			stagePreview = root.Q("StagePreview");
			previousStage = stagePreview.AssertQ<Button>("Previous");
			nextStage = stagePreview.AssertQ<Button>("Next");
			stageName = stagePreview.AssertQ<Label>("StageName");
			stageCompletionDescription = stagePreview.AssertQ<Label>("StageCompletionDescription");
			routeTile = new RouteTile(root.AssertQ("RouteTile"));
			routeStageIcon = stagePreview.AssertQ<RemoteImage>("StageIcon");
			routeOpenInfo = stagePreview.AssertQ<Label>("RouteOpenInfoLabel");
			routeSpinner = stagePreview.AssertQ<LoadingSpinner>("RouteSpinner");
			VisualElement rewardSection = root.AssertQ("RewardSection");
			rewardsScrollView = rewardSection.AssertQ<ScrollView>("ContentScrollView");
			leftIndicator = rewardSection.AssertQ("LeftIndicator");
			rightIndicator = rewardSection.AssertQ("RightIndicator");
			VisualElement stageProgress = rewardSection.AssertQ("StageProgress");
			rewardDone = stageProgress.AssertQ<Label>("Done");
			rewardTotal = stageProgress.AssertQ<Label>("Total");
			rewardsList = rewardSection.AssertQ("ContentList");
			// The sample reward column becomes the template for the cloned columns and is
			// detached, leaving the progress background and value elements in the list.
			VisualElement rewardsSample = rewardsList.AssertQ("RewardsSample");
			rewardAsset = rewardsSample.GetTemplate();
			rewardsSample.RemoveFromHierarchy();
			progressBackground = rewardsList.AssertQ("StageProgressBackground");
			progressValue = rewardsList.AssertQ("StageProgressValue");
			previousStage.Clicked(delegate
			{
				SwitchStage(-1);
			});
			nextStage.Clicked(delegate
			{
				SwitchStage(1);
			});
			// Starts with the preview hidden and the spinner shown until a stage is selected and
			// its route arrives.
			stagePreview.SetDisplay(value: false);
			routeTile.Root.visible = false;
			routeStageIcon.SetDisplay(value: false);
			routeOpenInfo.SetDisplay(value: false);
			routeSpinner.SetDisplay(value: true);
			// Marker positions depend on contentRect, so they are recomputed whenever the layout
			// size changes.
			mapImage.RegisterCallback<GeometryChangedEvent>(delegate
			{
				AlignMapStages();
			});
			// Delegate.Combine appends RenderMapContent after any existing generateVisualContent
			// handler, so the stage lines are added to the element's mesh.
			mapImage.generateVisualContent = (Action<MeshGenerationContext>)Delegate.Combine(mapImage.generateVisualContent, new Action<MeshGenerationContext>(RenderMapContent));
			// RenderMapContent draws nothing until the texture exists, so a repaint is requested
			// once the image arrives.
			mapImage.ImageLoaded += mapImage.MarkDirtyRepaint;
			leftIndicator.SetDisplay(value: false);
			rightIndicator.SetDisplay(value: false);
			leftIndicator.Clicked(delegate
			{
				// 216 is the width of one reward column, the same factor Set uses for the progress
				// bar, so each click scrolls one column.
				rewardsScrollView.scrollOffset -= new Vector2(216f, 0f);
			});
			rightIndicator.Clicked(delegate
			{
				rewardsScrollView.scrollOffset += new Vector2(216f, 0f);
			});
			rewardsScrollView.horizontalScroller.valueChanged += delegate
			{
				UpdateScrollIndicators();
			};
			UpdateScrollIndicators();
		}

		/// <summary>
		/// Rebuilds the whole view. Reward columns from an earlier call carry the
		/// stage-reward-clone class and are removed first so repeated loads do not duplicate them.
		/// </summary>
		private void Set(LongTermChallengeMapContainer container)
		{
			(from x in rewardsList.ChildrenList()
				where x.ClassListContains("stage-reward-clone")
				select x).ToList().ForEach(delegate(VisualElement x)
			{
				x.RemoveFromHierarchy();
			});
			data = container.Data.Data;
			// Stage definitions and user progress are paired by index; Zip stops at the shorter of
			// the two lists.
			List<(LongTermChallengeStageData, LongTermChallengeUserStageData)> stagesWithUserData = data.Stages.Zip(data.UserData.Stages, (LongTermChallengeStageData data, LongTermChallengeUserStageData userData) => (data, userData)).ToList();
			int count = data.Stages.Count;
			int completedCount = stagesWithUserData.Count((s) => s.Item2.HasCompleted);
			mapImage.Url = data.MapImageUrl;
			mapImage.Clear();
			mapStages.Clear();
			mapStages.AddRange(stagesWithUserData.Select(stage => new LongTermChallengeMapStage(mapStageAsset, stage.Item1, stage.Item2.HasCompleted, SelectStage)));
			mapStages.ForEach(delegate(LongTermChallengeMapStage stage)
			{
				mapImage.Add(stage.Root);
			});
			LongTermChallengeStageData nextToUnlockStage = data.GetNextToUnlockStage();
			// Only the marker for the next stage to unlock gets a countdown text; because of ?.
			// the text, including UnlockDate.Value, is only evaluated when such a marker exists.
			mapStages.FirstOrDefault((LongTermChallengeMapStage x) => x.Data == nextToUnlockStage)?.SetUnlockText(I18n.Get("LongTermChallengeOpensIn", TimeTextHelper.Abbreviate(nextToUnlockStage.UnlockDate.Value - DateTime.UtcNow)));
			// A null id is accepted and simply leaves the preview hidden.
			SelectStage(data.GetInitiallySelectedStage()?.Id);
			// Positions markers immediately in case the map texture is already loaded; otherwise
			// the geometry and repaint callbacks do it later.
			AlignMapStages();
			rewardDone.text = completedCount.ToString();
			rewardTotal.text = count.ToString();
			using List<(LongTermChallengeStageData, LongTermChallengeUserStageData)>.Enumerator enumerator = stagesWithUserData.GetEnumerator();
			while (enumerator.MoveNext())
			{
				var (longTermChallengeStageData, longTermChallengeUserStageData) = enumerator.Current;
				TemplateContainer rewardColumn = rewardAsset.CloneTree();
				rewardColumn.AddToClassList("stage-reward-clone");
				rewardColumn.style.flexShrink = 0f;
				RemoteImage remoteImage = rewardColumn.AssertQ<RemoteImage>("Badge");
				remoteImage.Url = (longTermChallengeUserStageData.HasCompleted ? longTermChallengeStageData.CompletedBadgeUrl : longTermChallengeStageData.BadgeUrl);
				remoteImage.style.opacity = (longTermChallengeStageData.IsUnlocked ? 1f : 0.5f);
				// The monthly reward is shown locked whenever its stage is locked.
				_ = new LongTermChallengeStageReward(rewardColumn.AssertQ("MonthlyReward"), longTermChallengeStageData.Rewards, showBackground: false, !longTermChallengeStageData.IsUnlocked, longTermChallengeUserStageData.HasCompleted, longTermChallengeStageData.Id, isYearlyReward: false);
				// The yearly reward is additionally locked, and never shown completed, without a
				// yearly subscription.
				new LongTermChallengeStageReward(rewardColumn.AssertQ("YearlyReward"), longTermChallengeStageData.YearlyPlanRewards, showBackground: true, !longTermChallengeStageData.IsUnlocked || !container.Data.HasYearlySubscription, longTermChallengeUserStageData.HasCompleted && container.Data.HasYearlySubscription, longTermChallengeStageData.Id, isYearlyReward: true);
				rewardsList.Add(rewardColumn);
			}
			// The bar ends half a column before the last completed column unless all are done,
			// e.g. 5 stages with 2 completed give 1.5 columns, 324 of 1080 pixels.
			float filledColumns = (float)((completedCount == count) ? completedCount : (completedCount - 0.5));
			progressBackground.style.width = count * 216;
			progressValue.style.width = filledColumns * 216f;
		}

		/// <summary>
		/// Moves the selection one step and wraps at both ends: with 4 stages, index 3 + 1 gives 0,
		/// and index 0 - 1 gives -1, which C# % keeps negative, so it becomes 3. With no selection
		/// the first stage is chosen.
		/// </summary>
		private void SwitchStage(int direction)
		{
			if (data == null)
			{
				return;
			}
			if (selectedStageId == null)
			{
				SelectStage(data.Stages.FirstOrDefault()?.Id);
				return;
			}
			int index = data.Stages.FindIndex((LongTermChallengeStageData s) => s.Id == selectedStageId);
			index = (index + direction) % data.Stages.Count;
			index = ((index >= 0) ? index : (data.Stages.Count - 1));
			SelectStage(data.Stages[index].Id);
		}

		/// <summary>
		/// Marks the matching marker as selected, reorders markers so the important ones draw last,
		/// fills the preview panel and starts loading the stage's route tile.
		/// </summary>
		private void SelectStage(string stageId)
		{
			selectedStageId = stageId;
			mapStages.ForEach(delegate(LongTermChallengeMapStage stage)
			{
				stage.Selected = stage.Data.Id == selectedStageId;
			});
			List<string> idOrder = (from s in mapStages
				select s.Data.Id).ToList();
			// Later children draw on top, so the marker with unlock text is moved to the end and
			// then the selected one after it; for A,B,C,D with C showing unlock text and A
			// selected the order becomes B,D,C,A.
			MoveIdToTop(idOrder, mapStages.FirstOrDefault((LongTermChallengeMapStage s) => s.HasUnlockText)?.Data.Id);
			MoveIdToTop(idOrder, stageId);
			// Children are ordered by the position of their userData string in idOrder; a child
			// whose userData is not listed gets -1 and sorts first.
			mapImage.Sort((VisualElement a, VisualElement b) => idOrder.IndexOf(a.userData as string).CompareTo(idOrder.IndexOf(b.userData as string)));
			LongTermChallengeStageData longTermChallengeStageData = data.Stages.FirstOrDefault((LongTermChallengeStageData s) => s.Id == stageId);
			stagePreview.SetDisplay(longTermChallengeStageData != null);
			if (longTermChallengeStageData == null)
			{
				return;
			}
			bool isCompleted = data.UserCompletedStage(stageId);
			int stageIndex = data.Stages.IndexOf(longTermChallengeStageData);
			stageName.text = I18n.Get("LongTermChallengeStageTitle", stageIndex + 1);
			// Completed and current stages use the current-stage text; any other stage uses the
			// unlocked or the locked next-stage text.
			stageCompletionDescription.text = (isCompleted ? I18n.Get("LongTermChallengeCurrentStageDescription", stageIndex + 1) : ((!(stageId == data.GetCurrentStage()?.Id)) ? (longTermChallengeStageData.IsUnlocked ? I18n.Get("LongTermChallengeNextUnlockedStageDescription") : I18n.Get("LongTermChallengeNextStageDescription", stageIndex + 1)) : I18n.Get("LongTermChallengeCurrentStageDescription", stageIndex + 1)));
			// Cancels the route load of the previously selected stage before starting a new one.
			routeTileLoadCts?.Cancel();
			routeTileLoadCts = new CancellationTokenSource();
			routeStageIcon.Url = (isCompleted ? longTermChallengeStageData.CompletedBadgeUrl : longTermChallengeStageData.BadgeUrl);
			routeStageIcon.EnableInClassList("locked", !longTermChallengeStageData.IsUnlocked);
			routeTile.Root.EnableInClassList("locked", !longTermChallengeStageData.IsUnlocked);
			// SetTextOrHide receives null for unlocked stages, which hides the label.
			routeOpenInfo.SetTextOrHide(longTermChallengeStageData.IsUnlocked ? null : I18n.Get("LongTermChallengeOpensIn", TimeTextHelper.Abbreviate(longTermChallengeStageData.UnlockDate.Value - DateTime.UtcNow)));
			LoadRouteTile(longTermChallengeStageData, routeTileLoadCts.Token).AsyncCall();
		}

		/// <summary>
		/// Moves an id to the end of the draw order; null or an id not in the list leaves the order
		/// unchanged.
		/// </summary>
		private static void MoveIdToTop(List<string> idOrder, string stageId)
		{
			if (stageId != null && idOrder.Remove(stageId))
			{
				idOrder.Add(stageId);
			}
		}

		/// <summary>
		/// Shows the spinner, then fetches the route off the main thread. The 250 ms delay uses the
		/// token, so quick stage switching cancels it before any request is made. UI changes happen
		/// only after returning to the main thread, and a cancelled or null result leaves the
		/// spinner visible.
		/// </summary>
		private async Task LoadRouteTile(LongTermChallengeStageData stage, CancellationToken ct)
		{
			routeTile.Root.visible = false;
			routeStageIcon.SetDisplay(value: false);
			routeSpinner.SetDisplay(value: true);
			await Awaitable.BackgroundThreadAsync();
			await Task.Delay(250, ct);
			RouteOverview route = await routeManager.GetRouteOverviewAsync(stage.TaskId, ct);
			await Awaitable.MainThreadAsync();
			if (ct.IsCancellationRequested || route == null)
			{
				return;
			}
			routeTile.Root.visible = true;
			routeStageIcon.SetDisplay(value: true);
			routeSpinner.SetDisplay(value: false);
			// Clicking the tile runs the stage's TaskOnClickAction when it has one.
			routeTile.Set(new RouteTileViewModel(route), delegate
			{
				RemoteAppAction taskOnClickAction = stage.TaskOnClickAction;
				if (taskOnClickAction != null)
				{
					taskOnClickAction.Process().AsyncCall();
				}
			});
			RemoteImage remoteImage = routeTile.Root.Q<RemoteImage>(null, "tile__image");
			if (remoteImage != null)
			{
				// Locked stages show the tile image at half opacity, matching the badge dimming in
				// Set.
				remoteImage.style.opacity = (stage.IsUnlocked ? 1f : 0.5f);
			}
		}

		/// <summary>
		/// Draws one segment per pair of consecutive stages, so 3 stages give 2 segments, coloured
		/// by whether the later stage of the pair is completed.
		/// </summary>
		private void RenderMapContent(MeshGenerationContext mgc)
		{
			if (data == null)
			{
				return;
			}
			Texture2D texture = mapImage.style.backgroundImage.value.texture;
			if (!(texture != null))
			{
				return;
			}
			Rect contentRect = mgc.visualElement.contentRect;
			Painter2D painter2D = mgc.painter2D;
			painter2D.lineCap = LineCap.Round;
			painter2D.lineJoin = LineJoin.Round;
			painter2D.lineWidth = 8f;
			for (int i = 0; i < data.Stages.Count - 1; i++)
			{
				painter2D.strokeColor = (data.UserData.Stages[i + 1].HasCompleted ? new Color32(246, 141, 64, byte.MaxValue) : new Color32(111, 16, 231, byte.MaxValue));
				LongTermChallengeStageData stageData = data.Stages[i];
				LongTermChallengeStageData nextStageData = data.Stages[i + 1];
				Vector2 stageRelativePos = new Vector2((float)stageData.RelativeBadgePositionX, (float)stageData.RelativeBadgePositionY);
				Vector2 nextRelativePos = new Vector2((float)nextStageData.RelativeBadgePositionX, (float)nextStageData.RelativeBadgePositionY);
				painter2D.BeginPath();
				painter2D.MoveTo(RelativeMapPosToAbs(contentRect, texture, stageRelativePos));
				painter2D.LineTo(RelativeMapPosToAbs(contentRect, texture, nextRelativePos));
				painter2D.Stroke();
			}
			// Markers are re-aligned on the next scheduler tick because the texture they depend on
			// may have just become available.
			base.Root.schedule.Execute(() =>
			{
				AlignMapStages();
			});
		}

		/// <summary>
		/// Places each marker by translating it to the absolute point of its relative badge
		/// position.
		/// </summary>
		private void AlignMapStages()
		{
			if (data == null)
			{
				return;
			}
			Texture2D texture = mapImage.style.backgroundImage.value.texture;
			if (!(texture != null))
			{
				return;
			}
			foreach (LongTermChallengeMapStage mapStage in mapStages)
			{
				Vector2 relativePos = new Vector2((float)mapStage.Data.RelativeBadgePositionX, (float)mapStage.Data.RelativeBadgePositionY);
				Vector2 position = RelativeMapPosToAbs(mapImage.contentRect, texture, relativePos);
				mapStage.Root.style.translate = (StyleTranslate)position;
			}
		}

		private void UpdateScrollIndicators()
		{
			// Each indicator shows only while the scroller can still move in its direction.
			leftIndicator.SetDisplay(rewardsScrollView.horizontalScroller.value > rewardsScrollView.horizontalScroller.lowValue);
			rightIndicator.SetDisplay(rewardsScrollView.horizontalScroller.value < rewardsScrollView.horizontalScroller.highValue);
		}

		/// <summary>
		/// Finds the rectangle the texture occupies when fitted inside the element with its aspect
		/// kept and centred, then scales the relative position into it. For a 400x300 element and a
		/// 2000x1000 texture the aspect 2 exceeds 1.33, so the height is 200, offset 50, and (0.5,
		/// 0.5) maps to (200, 150).
		/// </summary>
		private Vector2 RelativeMapPosToAbs(Rect mapElementRect, Texture2D mapTexture, Vector2 relativePos)
		{
			float elementAspect = mapElementRect.width / mapElementRect.height;
			float textureAspect = (float)mapTexture.width / (float)mapTexture.height;
			Rect rect;
			if (textureAspect > elementAspect)
			{
				float height = mapElementRect.width / textureAspect;
				float offsetY = (mapElementRect.height - height) / 2f;
				rect = new Rect(mapElementRect.x, mapElementRect.y + offsetY, mapElementRect.width, height);
			}
			else
			{
				float width = mapElementRect.height * textureAspect;
				float offsetX = (mapElementRect.width - width) / 2f;
				rect = new Rect(mapElementRect.x + offsetX, mapElementRect.y, width, mapElementRect.height);
			}
			float x = rect.x + relativePos.x * rect.width;
			float y = rect.y + relativePos.y * rect.height;
			return new Vector2(x, y);
		}
	}
}
