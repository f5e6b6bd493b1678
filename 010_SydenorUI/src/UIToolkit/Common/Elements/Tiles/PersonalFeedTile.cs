/*
 * Fills one personal-feed tile template from six kinds of view model: route, workout, event,
 * challenge, long-term challenge and global challenge. The size-based constructors pick a
 * template, clone it and pass the tree to the root constructors. Those resolve the named child
 * elements once through the private constructor, then call the matching Set overload. Each Set
 * writes the title, image, workout profile, badge and click action for its model type, then ends
 * in BaseSet for the shared analytics, subtitle and tags. The two special challenge kinds also
 * draw a staged progress bar through SetSpecialChallengeProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.GlobalChallenge;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.LongTermChallenge;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class PersonalFeedTile : Tile
    {
        private readonly Label title;
        private readonly Label subtitle;
        private readonly RemoteImage backgroundImage;
        private readonly WorkoutProfile workoutProfile;
        private readonly RemoteImage badge;
        private readonly VisualElement progress;

        /// <summary>
        /// Route, workout, event and challenge models use the regular personal-feed template. The
        /// long-term and global challenge constructors below load the special challenge template,
        /// which holds the progress block they fill.
        /// </summary>
        public PersonalFeedTile(TileSizeType sizeType, RouteTileViewModel data = null) : this(UitkTileAssets.GetPersonalFeedTile(sizeType).CloneTree(), data)
        {
        }

        public PersonalFeedTile(TileSizeType sizeType, WorkoutTileViewModel data = null) : this(UitkTileAssets.GetPersonalFeedTile(sizeType).CloneTree(), data)
        {
        }

        public PersonalFeedTile(TileSizeType sizeType, EventTileViewModel data = null) :
            this(UitkTileAssets.GetPersonalFeedTile(sizeType).CloneTree(), data)
        {
        }

        public PersonalFeedTile(TileSizeType sizeType, ChallengeTileViewModel data = null) :
            this(UitkTileAssets.GetPersonalFeedTile(sizeType).CloneTree(), data)
        {
        }

        public PersonalFeedTile(TileSizeType sizeType, LongTermChallengeViewModel data = null) :
            this(UitkTileAssets.GetPersonalFeedSpecialChallengeTile(sizeType).CloneTree(), data)
        {
        }

        public PersonalFeedTile(TileSizeType sizeType, GlobalChallengeViewModel data = null) :
            this(UitkTileAssets.GetPersonalFeedSpecialChallengeTile(sizeType).CloneTree(), data)
        {
        }

        /// <summary>
        /// Set returns early on null, so a tile built without a model keeps the template's content,
        /// with only the workout profile and badge hidden.
        /// </summary>
        public PersonalFeedTile(VisualElement root, RouteTileViewModel data = null) : this(root)
        {
            Set(data);
        }

        public PersonalFeedTile(VisualElement root, WorkoutTileViewModel data = null) : this(root)
        {
            Set(data);
        }

        public PersonalFeedTile(VisualElement root, EventTileViewModel data = null) : this(root)
        {
            Set(data);
        }

        public PersonalFeedTile(VisualElement root, ChallengeTileViewModel data = null) : this(root)
        {
            Set(data);
        }

        public PersonalFeedTile(VisualElement root, LongTermChallengeViewModel data = null) : this(root)
        {
            Set(data);
        }

        public PersonalFeedTile(VisualElement root, GlobalChallengeViewModel data = null) : this(root)
        {
            Set(data);
        }

        /// <summary>
        /// Every element except Progress is required through AssertQ. Progress is looked up with Q
        /// and is only touched by the challenge progress methods.
        /// </summary>
        private PersonalFeedTile(VisualElement root) : base(root)
        {
            title = root.AssertQ<Label>("Title");
            subtitle = root.AssertQ<Label>("Subtitle");
            backgroundImage = root.AssertQ<RemoteImage>("BackgroundImage");
            workoutProfile = root.AssertQ<WorkoutProfile>("WorkoutProfile");
            badge = root.AssertQ<RemoteImage>("Badge");
            progress = root.Q("Progress");

            workoutProfile.SetDisplay(false);
            badge.SetDisplay(false);
        }

        public void Set(RouteTileViewModel data)
        {
            if(data == null) {
                return;
            }

            title.text = data.Name;

            // Each Set overload sets the display of the background, workout profile and badge
            // itself, so a tile refilled with a different model type drops the visuals of the
            // previous type.
            backgroundImage.SetDisplay(true);
            backgroundImage.Blurred = false;
            backgroundImage.Url = data.Thumbnail;

            workoutProfile.SetDisplay(false);
            badge.SetDisplay(false);

            // The lambda captures data and checks OnTileClickAction at click time, so a model
            // without an action makes the click do nothing. The processed action is handed to
            // AsyncCall and is not awaited here.
            ClickAction = () =>
            {
                if(data.OnTileClickAction == null) {
                    return;
                }

                data.OnTileClickAction.Process().AsyncCall();
            };

            BaseSet(data);
        }

        public void Set(EventTileViewModel data)
        {
            if(data == null) {
                return;
            }

            title.text = data.Title;

            backgroundImage.SetDisplay(true);
            backgroundImage.Blurred = false;
            backgroundImage.Url = data.Thumbnail;

            workoutProfile.SetDisplay(false);
            badge.SetDisplay(false);

            ClickAction = () =>
            {
                if(data.OnTileClickAction == null) {
                    return;
                }

                data.OnTileClickAction.Process().AsyncCall();
            };

            BaseSet(data);
        }

        public void Set(ChallengeTileViewModel data)
        {
            if(data == null) {
                return;
            }

            title.text = data.Data.Title;

            backgroundImage.SetDisplay(true);
            // Challenges use the logo twice: as a background blurred to a relative amount of 0.75,
            // and as the visible badge.
            backgroundImage.Blurred = true;
            backgroundImage.RelativeBlurAmount = 0.75f;
            backgroundImage.Url = data.Data.LogoUrl;

            workoutProfile.SetDisplay(false);
            badge.SetDisplay(true);
            badge.Url = data.Data.LogoUrl;

            ClickAction = () =>
            {
                if(data.OnTileClickAction == null) {
                    return;
                }

                data.OnTileClickAction.Process().AsyncCall();
            };

            BaseSet(data);
        }

        public void Set(WorkoutTileViewModel data)
        {
            if(data == null) {
                return;
            }

            title.text = data.Name;

            // Workouts show a segment profile drawn from Segments and Duration instead of a
            // picture, so the background image is hidden.
            workoutProfile.SetDisplay(true);
            workoutProfile.SetData(data.Segments, data.Duration);
            backgroundImage.Blurred = false;

            backgroundImage.SetDisplay(false);
            badge.SetDisplay(false);

            ClickAction = () =>
            {
                if(data.OnTileClickAction == null) {
                    return;
                }

                data.OnTileClickAction.Process().AsyncCall();
            };

            BaseSet(data);
        }

        public void Set(LongTermChallengeViewModel data)
        {
            if(data == null) {
                return;
            }

            title.text = data.Data.Title;

            backgroundImage.SetDisplay(true);
            backgroundImage.Blurred = false;
            backgroundImage.Url = data.Data.ImageUrl;

            workoutProfile.SetDisplay(false);
            badge.SetDisplay(false);

            SetLongTermChallengeProgress(data);

            ClickAction = () =>
            {
                if (data.OnTileClickAction == null)
                {
                    return;
                }

                data.OnTileClickAction.Process().AsyncCall();
            };

            BaseSet(data);
        }
        public void Set(GlobalChallengeViewModel data)
        {
            if (data == null)
            {
                return;
            }

            this.title.text = data.Title;

            this.backgroundImage.SetDisplay(true);
            this.backgroundImage.Blurred = false;
            this.backgroundImage.Url = data.ImageUrl;

            this.workoutProfile.SetDisplay(false);
            this.badge.SetDisplay(false);

            this.SetGlobalChallengeProgress(data);

            // The click ignores the model and always pushes the global challenge detail page.
            this.ClickAction = () => 
                Screens.Push(AddressRegistry.DetailAddress.GlobalChallenge.Page);

            this.BaseSet(data);
        }

        /// <summary>
        /// Tags are cleared before the model's tags are added, so calling Set again replaces them
        /// rather than appending. ContextData and its Tags are dereferenced with no check, so every
        /// model passed in must carry them.
        /// </summary>
        private void BaseSet(Backend.ContentProvider.Model.BaseTileViewModel data)
        {
            Analytics = data.Analytics;

            subtitle.text = data.ContextData.Subtitle;

            tags.Clear();
            foreach(var tag in data.ContextData.Tags) {
                AddTag(tag.Name, tag.BackgroundColor, tag.TextColor);
            }

            Root.DeactivateChildrenPicking();
        }

        /// <summary>
        /// Progress is the current stage's position in the stage list, not its completion. With
        /// five stages and the current one at index 2, progressValue is 2 / 4 = 0.5. No current
        /// stage counts as index 0, and a list of one stage or none gives 1.
        /// </summary>
        private void SetLongTermChallengeProgress(LongTermChallengeViewModel data)
        {
            var stages = data.Data.Stages ?? new List<LongTermChallengeStageData>();
            var stageCount = stages.Count;
            var currentStage = data.Data.GetCurrentStage();
            var currentStageIndex = currentStage == null ? 0 : stages.IndexOf(currentStage);
            // Only the number of unlocked stages is passed on, so stages are marked locked by
            // position. For example, two unlocked stages out of five lock indices 2 to 4.
            var unlockedStagesCount = stages.Count(s => s.IsUnlocked);
            var progressValue = stageCount <= 1 ? 1 : (float)currentStageIndex / (stageCount - 1);
            SetSpecialChallengeProgress(progressValue, stageCount, unlockedStagesCount);
        }

        /// <summary>
        /// Progress is measured in meters against the last stage's target, which is floored at 1 so
        /// the division stays finite. With targets 2000, 5000 and 10000 and 4000 current meters,
        /// progressValue is 0.4 and the markers sit at 0.2, 0.5 and 1.0 of the bar.
        /// </summary>
        private void SetGlobalChallengeProgress(GlobalChallengeViewModel data)
        {
            var stages = data.Stages ?? new List<GlobalChallengeStageData>();
            var stageCount = stages.Count;
            var totalDistance = Mathf.Max(1, (float)(stages.LastOrDefault()?.TargetMeters ?? 1));
            var progressValue = Mathf.Clamp01((float)(data.CurrentMeters / totalDistance));
            var relativeDistances = stages.Select(s => Mathf.Clamp01((float)(s.TargetMeters / totalDistance))).ToList();
            // Passing stageCount as the unlocked count means no global challenge stage gets the
            // locked class.
            SetSpecialChallengeProgress(progressValue, stageCount, stageCount, relativeDistances);
        }

        private void SetSpecialChallengeProgress(float progressValue, int stageCount, int unlockedStageCount, List<float> relativeDistances = null)
        {
            // With zero stages the whole progress block is hidden and the bar is not updated.
            if (stageCount < 1) {
                progress.SetDisplay(false);
                return;
            }

            progress.SetDisplay(true);

            // Markers go to absolute percentages only when exactly one distance is given per
            // stage. Otherwise the list is ignored and the absolute-positioning class is removed.
            var hasRelativeDistances = relativeDistances != null && relativeDistances.Count == stageCount;
            var progressStages = progress.AssertQ("ProgressStages");
            // Clearing first means each call rebuilds the markers instead of adding to ones left
            // from an earlier fill.
            progressStages.Clear();
            progressStages.EnableInClassList("absolute-positioning", hasRelativeDistances);

            for(var i = 0; i < stageCount; i++) {
                var stage = new VisualElement { name = $"Stage-{i}" };
                stage.AddToClassList("progress-stage");
                // Spreads the stage classes from stage-1 to stage-12. With four stages, i = 0..3
                // gives 1, 4.67→5, 8.33→8 and 12.
                var styleIndex = Mathf.RoundToInt((float)i / (stageCount - 1) * 11 + 1);
                stage.AddToClassList($"stage-{styleIndex}");
                stage.EnableInClassList("locked", i >= unlockedStageCount);
                if (hasRelativeDistances)
                {
                    stage.style.position = Position.Absolute;
                    stage.style.left = new StyleLength(new Length(relativeDistances[i] * 100, LengthUnit.Percent));
                }
                progressStages.Add(stage);
            }

            // highValue is fixed at 1, so progressValue is read as a fraction of the whole bar.
            var progressBar = progress.AssertQ<ProgressBar>();
            progressBar.highValue = 1;
            progressBar.value = progressValue;
        }
    }
}
