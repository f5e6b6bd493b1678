/*
 * Displays one training plan as a tile. Initialize loads the shared placeholder background once,
 * creates the fixed joined and done tags, and creates the progress bar. Set then fills in the
 * title, subtitle, attributes, tags and progress from the container's plan and requests a layout.
 * The layout overrides place the title relative to the subtitle, align the background image, and
 * stretch the progress bar along the bottom edge. ContentReady reads false from the start of Set
 * until it finishes with a non-null plan.
 */
using Sydenor.UI.Common.Consts;
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using SoldeTia.Bff.Model.Content.Response;
using SoldeTia.Bff.Model.Content.Response.TrainingPlan;

using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Translation;
using Sydenor.Backend.TrainingPlan.Content;
using Sydenor.Backend.TrainingPlan.Content.Container;
using Sydenor.Backend.TrainingPlan.Model;

using static Sydenor.UI.Common.Consts.Colors.Design3;
using static Sydenor.UI.Common.Consts.Colors.Design3.NonContextual;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Common.Tiles.Widgets;
using Sydenor.UI.Common.Views;
using Sydenor.UI.TrainingPlan.Content;

using PeldaRia.Utils.Units;

namespace Sydenor.UI.TrainingPlan.Tiles
{
    public class TrainingPlanTileView
        : AdvancedTileView, ISettableTile<TrainingPlanTileContainer>
    {
        private const string BackgroundPlaceholderPath = "Images/Design3/Tiles/tp-background-default";

        /// <summary>
        /// Shared by all instances through the static field and loaded only once by InitTextures.
        /// </summary>
        private static Texture2D tpBackgroundPlaceholderTexture;

        /// <summary>
        /// Large tiles use 48 horizontally and 40 from the bottom. Other tiles use
        /// TitleSubtitleMargin (24) for both. The x value is applied on both sides, so a 400-wide
        /// small tile gets a 352-wide progress bar.
        /// </summary>
        private Vector2 ProgressBottomLeftInset
        {
            get
            {
                if (LargeTile)
                {
                    return new Vector2(48, 40);
                }

                return new Vector2(TitleSubtitleMargin, TitleSubtitleMargin);
            }
        }

        private TileTagView joinedTag, completedTag;

        private readonly List<TileTagView> dynamicTags = new();

        private ProgressBarView progressBarView;

        private const float TitleSubtitleMargin = 24;

        private bool contentReady = false;

        /// <summary>
        /// Set clears contentReady first and restores it only at its end, so an interrupted or
        /// null-plan Set leaves the tile reported as not ready.
        /// </summary>
        override public bool ContentReady => base.ContentReady && contentReady;

        public TrainingPlanTileContainer Data
        {
            get => base.Data as TrainingPlanTileContainer;
            set => base.Data = value;
        }

        protected override void Initialize()
        {
            base.Initialize();

            InitTextures();
            backgroundImage.Texture = tpBackgroundPlaceholderTexture;

            joinedTag = AddTag("Images/Design3/icon-yes",
                               I18n.Get("JoinedTag").ToUpper(),
                               Eucalyptus.Default,
                               DarkInkBlue.Default,
                               DarkInkBlue.Default);

            completedTag = AddTag("Images/Design3/icon-yes",
                                  I18n.Get("DoneTag").ToUpper(),
                                  JonquilYellow.Default,
                                  DarkInkBlue.Default,
                                  DarkInkBlue.Default);

            progressBarView = global::PeldaRia.UI.UIRect.Create<ProgressBarView>(transform, "progressBarView");
        }

        public void Set(TrainingPlanTileContainer dataContainer, UnitSystem unitSystem)
        {
            contentReady = false;

            var plan = dataContainer.Data;

            // On a null plan the tags are reset to just the fixed pair, Data keeps the previous
            // container, and contentReady stays false.
            if (plan == null)
            {
                SetDynamicTags(null);
                return;
            }

            Data = dataContainer;

            SetDetailPageAddress(new TrainingPlanDetailScreenAddress(plan.Id));
            // A null BackgroundImageUrl leaves the placeholder showing.
            SetTrainingPlanBackgroundImage(plan.BackgroundImageUrl?.OriginalString);

            SetTitle(plan.Name);
            SetSubtitle(plan.Description);

            var formatter = new TrainingPlanTileFormatter(plan);

            // Clearing first keeps repeated Set calls on a reused tile from stacking attributes.
            ClearAttributes();
            AddAttribute(formatter.Duration,            true, IconPosition.Top);
            AddAttribute(formatter.Workload,            true, IconPosition.Top);
            AddAttribute(formatter.Xp,                  true, IconPosition.Top);
            AddAttribute(formatter.Coins,        true, IconPosition.Top);

            joinedTag.Set(I18n.Get("JoinedTag"));
            completedTag.Set(I18n.Get("DoneTag"));

            // At most one fixed tag is active: joined for InProgress, done for Completed, and
            // neither for any other state.
            joinedTag.Active    = plan.State == TrainingPlanState.InProgress;
            completedTag.Active = plan.State == TrainingPlanState.Completed;

            SetDynamicTags(plan.Tags);
            SetProgress(plan);

            NeedsLayoutChildren = true;

            contentReady = true;
        }

        private void SetTrainingPlanBackgroundImage(string imageUrl)
        {
            // Clearing the Url and putting the placeholder back before assigning the new Url means
            // the previous plan's image is not left in place while the new one is applied.
            backgroundImage.Url     = null;
            backgroundImage.Texture = tpBackgroundPlaceholderTexture;
            backgroundImage.Url     = imageUrl;
        }

        private void SetDynamicTags(IReadOnlyList<TrainingPlanTag> tagGroup)
        {
            // Destroys the GameObjects of the previous Set's dynamic tags and adds one tag per
            // entry that is non-null and has a name. Because tags was cleared, joinedTag and
            // completedTag are added back after the dynamic ones on every call, including the null
            // case.
            tags.Clear();

            dynamicTags.ForEach(x => Destroy(x.gameObject));
            dynamicTags.Clear();

            if (tagGroup != null)
            {
                foreach (var trainingPlanTag in tagGroup)
                {
                    if (trainingPlanTag == null || string.IsNullOrEmpty(trainingPlanTag.Name))
                    {
                        continue;
                    }

                    var tag = AddTag(null, trainingPlanTag.Name, DarkInkBlue.Default, trainingPlanTag.Color);
                    dynamicTags.Add(tag);
                }
            }

            tags.Add(joinedTag);
            tags.Add(completedTag);
        }

        private void SetProgress(TrainingPlanTileViewModel plan)
        {
            // The bar is hidden for plans the user is not registered for. A plan without progress
            // data shows zero.
            progressBarView.Active =  plan.State != TrainingPlanState.NotRegistered;

            if (plan.Progress == null)
            {
                progressBarView.Set(0);
            }
            else
            {
                progressBarView.Set(plan.Progress.Target, plan.Progress.Current);
            }
        }

        private static void InitTextures()
        {
            if (tpBackgroundPlaceholderTexture == null)
            {
                tpBackgroundPlaceholderTexture = Resources.Load<Texture2D>(BackgroundPlaceholderPath);
            }
        }

        protected override void LayoutTitleLabel()
        {
            if (titleLabel == null)
            {
                return;
            }

            LabelFactory.Design3.Style(titleLabel, TitleFontStyle);
            titleLabel.TrimSize(TitleTrimSize);

            // Height is capped at TitleMaxHeight. With a visible subtitle the title sits 24 above
            // the subtitle's top; otherwise it takes the bottom inset itself.
            titleLabel.Height = Mathf.Min(titleLabel.Height, TitleMaxHeight);
            titleLabel.Left   = TitleInset.x;

            if (subtitleLabel != null && subtitleLabel.Active)
            {
                titleLabel.Bottom = subtitleLabel.Top - TitleSubtitleMargin;
            }
            else
            {
                titleLabel.Bottom = Height - TitleInset.y;
            }
        }

        protected override void LayoutSubtitleLabel()
        {
            if (subtitleLabel == null)
            {
                return;
            }

            // An empty subtitle is hidden, and the title layout reads that Active flag. The
            // subtitle's height is capped at 50, and it is pinned to the bottom inset.
            subtitleLabel.Active = !string.IsNullOrEmpty(subtitleLabel.Text);

            LabelFactory.Design3.Style(subtitleLabel, LabelStyles.Text20Bold, Text.Muted);
            subtitleLabel.TrimSize(TitleTrimSize);

            subtitleLabel.Height = Mathf.Min(50, subtitleLabel.Height);
            subtitleLabel.Left   = TitleInset.x;
            subtitleLabel.Bottom = Height - TitleInset.y;
        }

        protected override void LayoutBackground()
        {
            base.LayoutBackground();

            // Large tiles center the image horizontally; smaller tiles align its right edge with
            // the tile's.
            if (LargeTile)
            {
                backgroundImage.CenterX = Width / 2;
            }
            else
            {
                backgroundImage.Right = Width;
            }
        }

        private void LayoutProgressView()
        {
            progressBarView.Width = Width - (ProgressBottomLeftInset.x * 2);
            progressBarView.TrimHeight();
            progressBarView.Left              = ProgressBottomLeftInset.x;
            progressBarView.Bottom            = Height - ProgressBottomLeftInset.y;
            progressBarView.NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            // The title and progress bar are laid out after the base pass. The title reads
            // subtitleLabel.Top and Active, so it depends on the subtitle state that exists by
            // then.
            base.LayoutChildren();

            LayoutTitleLabel();
            LayoutProgressView();
        }
    }
}
