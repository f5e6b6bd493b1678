/*
 * Builds a clickable achievement tile from a view model. The constructors either clone the
 * template for a tile size or take a given root, then look up the required named children. If data
 * is given, they call Set. Set fills the title, badge and reward images and the click action. It
 * then adds tags and reward attributes and shows or hides the progress bar. Which tags appear and
 * whether progress shows both depend on the achievement's unlocked and completed flags.
 */
using System;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class AchievementTile : Tile
    {
        private readonly Label                     titleLabel;
        private readonly ProgressBar               progress;
        private readonly RemoteImage               badge;
        private readonly RemoteImage               reward;
        private readonly RemoteImage               badgeBackground;
        /// <summary>
        /// Clones the template for the requested size and passes its root to the root-based
        /// constructor.
        /// </summary>
        public AchievementTile(TileSizeType sizeType, AchievementTileViewModel data = null) : this(UitkTileAssets.GetAchievementTile(sizeType).CloneTree(), data)
        {
        }

        public AchievementTile(VisualElement root, AchievementTileViewModel data = null) : base(root)
        {
            // Each child is fetched with AssertQ, so the template must contain all five named
            // elements.
            titleLabel  =   Root.AssertQ<Label>("TitleLabel");
            progress    =   Root.AssertQ<ProgressBar>("ProgressBar");
            badge       =   Root.AssertQ<RemoteImage>("BadgeImage");
            reward      =   Root.AssertQ<RemoteImage>("RewardImage");
            badgeBackground = Root.AssertQ<RemoteImage>("BadgeBackground");
            // Data is optional, so an empty tile can be built now and filled later through the
            // public Set.
            if (data != null)
            {
                Set(data);
            }
        }


        public void Set(AchievementTileViewModel data)
        {
            Analytics = data.Analytics;
            var unlocked       = data.IsUnlocked;
            titleLabel.text    = data.Title.ToUpper();
            // Unlocked achievements get a white title; locked ones get the muted text color.
            titleLabel.style.color = unlocked ? Colors.White : Colors.Design3.Text.Muted;
            badge.Url                  = data.BadgeUrl;
            // The badge and its background load the same URL.
            badgeBackground.Url        = data.BadgeUrl;
            reward.Url                 = data.RewardUrl;
            // The reward layout class is switched on only for a non-empty reward URL, so both null
            // and "" leave it off.
            background.EnableInClassList("shows-reward", !string.IsNullOrEmpty(data.RewardUrl));

            // The lambda captures data. If OnTileClickAction is null, the whole call chain
            // short-circuits and a click does nothing.
            ClickAction                = ()=>data.OnTileClickAction?.Process().AsyncCall();

            AddTags(data);
            AddAttributes(data);
            SetProgress(data);
            Root.DeactivateChildrenPicking();
            SetCaptionTag(data.ContextData?.CaptionTag);
        }

        private void AddTags(AchievementTileViewModel data)
        {
             var unlocked = data.IsUnlocked;
            if (data.IsOutdoor)
            {
                var outdoorTitle = I18n.Get("OutdoorTag");
                AddTag(outdoorTitle, Colors.Design3.Background.Canvas, Colors.Design3.Text.Default, null, null);
            }
            // Done needs both flags, so a completed but locked achievement gets only the Locked
            // tag below.
            if (data.IsCompleted && unlocked)
            {
                var doneTitle = I18n.Get("DoneTag");
                AddTag(doneTitle, Colors.Design3.NonContextual.JonquilYellow.Default, Colors.Design3.Text.OnColor, "Images/Vector/icon-yes-bold", Colors.Design3.Text.OnColor);
            }
            if (!unlocked)
            {
                var doneTitle = I18n.Get("LockedTag");
                AddTag(doneTitle, Colors.Design3.Background.Canvas, Colors.Design3.Text.Muted, "Images/Vector/icon-lock", Colors.Design3.Text.Muted);
            }
        }
        private void AddAttributes(AchievementTileViewModel data)
        {
            // Each reward attribute appears only for a positive amount; zero or negative values
            // add nothing.
            if (data.CoinsForCompletion> 0)
            {
                AddAttribute(new Coins(data.CoinsForCompletion).GetFormattedValue(),
                    "Images/Vector/icon-coin", Colors.Design3.NonContextual.JonquilYellow.Default);
            }
            if (data.AchievementPointsForCompletion> 0)
            {
                AddAttribute(new Points(data.AchievementPointsForCompletion).GetFormattedValue(),
                    "Images/Vector/icon-achievement", Colors.Design3.Text.Muted, Colors.Design3.Text.Muted);
            }
        }

        private void SetProgress(AchievementTileViewModel data)
        {
            // The bar shows only for an unlocked achievement that is not yet completed; otherwise
            // it is hidden and nothing else is computed.
            if (data.IsCompleted || !data.IsUnlocked)
            {
            progress.SetDisplay(false);
            return;
            }       
            progress.SetDisplay(true);
            var (waypointProgressString, progressString, unitString) = data.Type.GetAchievementProgressStrings(data.CurrentGoalsValuesSum, data.TotalGoalsValuesSum, UnitSystem);
            // Clamp01 keeps the bar value between 0 and 1, even when the current sum is above the
            // total.
            progress.value              = Mathf.Clamp01((float)(data.CurrentGoalsValuesSum/data.TotalGoalsValuesSum));
            // The caption combines the three formatted parts as "current / total unit".
            progress.title              = $"{waypointProgressString} / {progressString} {unitString}";
        }
    }
}
