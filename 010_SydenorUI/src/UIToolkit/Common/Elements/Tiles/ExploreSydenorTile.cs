/*
 * Summarises the quest log as a tile: a completed-over-total count, the coins summed over all
 * quests, and a segmented progress bar. A quest counts as completed when its UnlockedAt is later
 * than DateTime.MinValue, so a default, unset unlock time means not yet unlocked. Clicking always
 * opens the quest log detail screen, whatever the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.QuestLog.Model;
using Sydenor.Backend.QuestLog.Content;
using Sydenor.UI.Common.Consts;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    
    public class ExploreSydenorTile : Tile
    {
        private readonly SegmentedProgress progress;
        
        public ExploreSydenorTile(TileSizeType sizeType, QuestLogViewModel data = null) : this(UitkTileAssets.GetExploreSydenorTile(sizeType).CloneTree(), data)
        {
        }
        
        public ExploreSydenorTile(VisualElement root, QuestLogViewModel data = null) : base(root)
        {
            progress = new SegmentedProgress(Root.AssertQ("SegmentedProgress"));

            if (data != null)
            {
                Set(data);
            }
        }
        
        public void Set(QuestLogViewModel data)
        {
            Analytics = data.Analytics;
            
            ClickAction = () =>
            {
                Screens.Push(new QuestLogDetailScreenAddress());
            };
            
            AddAttributes(data);
            SetProgress(data);
            
            Root.DeactivateChildrenPicking();

            SetCaptionTag(data.ContextData?.CaptionTag);
        }
        
        /// <summary>
        /// For example, 10 quests with 3 unlocked read "3/10". Coins are summed over every quest,
        /// unlocked or not, and the coin attribute is left out when the sum is 0 or below.
        /// </summary>
        private void AddAttributes(QuestLogViewModel data)
        {
            // completed quests count
            AddAttribute($"{data.Data.Count(q => q.UnlockedAt > DateTime.MinValue)}/{data.Data.Count}", "Images/Vector/icon-yes-circle");
            
            // coins
            int coins = data.Data.Sum(x => x.Coins);
            if (coins > 0)
            {
                AddAttribute(new Coins(coins).GetFormattedValue(), "Images/Vector/icon-coin", Colors.Design3.NonContextual.JonquilYellow.Default);
            }
        }
        
        private void SetProgress(QuestLogViewModel data)
        {
            List<Sydenor.Backend.QuestLog.Model.QuestData> questsData = data.Data;
            // Passes the quest total and the completed count, using the same UnlockedAt test as
            // the attribute so the bar and the text agree.
            progress.SetProgress(questsData.Count, questsData.Count(q => q.UnlockedAt > DateTime.MinValue));
        }
    }
}
