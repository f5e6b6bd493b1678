/*
 * Horizontal carousel that virtualizes a long preset list: at most 16 absolutely positioned tiles
 * are built once and recycled while the user scrolls. The pool is a linked list ordered by data
 * index. Both scroll events and a 300 ms scheduled poll call UpdateItems, which moves at most one
 * tile from either end and fades tiles by their distance from the view's centre. Textures come
 * from the caller's async delegate, and a result is applied on the UI scheduler only if the tile
 * still shows the index it was loaded for. Init must be called exactly once before anything else.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar.Model;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.Assets.Scripts.UI.UIToolkit.Garage
{
    public class AvatarPresetSetupScrollView
    {
        private const int ItemWidth = 550;
        private const int PoolSize = 16;
        private const float Margin = 1040f / 2f;
        /// <summary>
        /// Evaluates to 550 * 16 / 2 + 550 = 4950 pixels from the view centre before a tile at the
        /// end of the pool is recycled.
        /// </summary>
        private const int RecyclingThreshold = ItemWidth * PoolSize / 2 + ItemWidth;

        private ScrollView scrollView;
        private VisualTreeAsset presetTemplate;
        private LinkedList<AvatarPresetPoolItem> itemPool = new LinkedList<AvatarPresetPoolItem>();
        private List<AvatarGaragePresetData> dataItems;
        private Func<int, Task<Texture2D>> loadItemAsync;
        public event Action<int> ItemSelectClicked;
        public event Action<int> ItemEditClicked;
        private bool isInitalized = false;
        private string currentSelectedPresetId = null;
        
        public void Init(ScrollView scrollView, VisualTreeAsset presetTemplate,  List<AvatarGaragePresetData> dataItems, Func<int, Task<Texture2D>> loadItemAsync, string defaultSelectedPresetId = null)
        {
            if (isInitalized)
                throw new InvalidOperationException("AvatarPresetSetupScrollView is already initialized.");

            isInitalized = true;
            
            this.scrollView = scrollView;
            this.presetTemplate = presetTemplate;
            this.dataItems = dataItems;
            this.loadItemAsync = loadItemAsync;
            this.currentSelectedPresetId = defaultSelectedPresetId;
            
            // With fewer presets than the pool size, for example 5, only 5 tiles are made. The
            // pool then spans all data, and the recycling conditions never become true.
            for (int i = 0; i < Mathf.Min(PoolSize, dataItems.Count); i++)
            {
                var itemElement = CreateItemElement();
                itemElement.style.position = Position.Absolute;
                itemElement.style.display = DisplayStyle.Flex;
                // Tiles sit at fixed positions: index 2 goes to 2 * 550 + 520 = 1620. SetItem
                // repeats the same formula when it moves a tile.
                itemElement.style.left = i * ItemWidth + Margin;
                itemElement.style.width = ItemWidth;

                var tile = new AvatarPresetTile(itemElement);
                var poolItem = new AvatarPresetPoolItem { Tile = tile, DataIndex = i, Element = itemElement };
                // The closures capture the pool item rather than i, so after recycling a click
                // reports the item's current DataIndex.
                tile.SelectClicked += () =>
                {
                    OnTileItemSelectClicked(poolItem);
                };
                tile.EditClicked += () =>
                {
                    OnTileItemEditClicked(poolItem);
                };
                
                itemPool.AddLast(poolItem);
                SetItem(poolItem);
                scrollView.contentContainer.Add(itemElement);
            }
    
            // Important: Ensure flexDirection is set to Row
            scrollView.contentContainer.style.flexDirection = FlexDirection.Row;
            // The absolute tiles do not size the container, so its width is set by hand. For
            // example, 20 presets give 20 * 550 + 1040 = 12040, which sets the scroll range.
            scrollView.contentContainer.style.width = this.dataItems.Count * ItemWidth + Margin * 2;

            scrollView.horizontalScroller.valueChanged += OnScroll;
            // Runs the recycle and fade pass periodically as well, without any scroll event.
            scrollView.schedule.Execute(UpdateItems).Every(300); // Check every X ms
        }

        /// <summary>
        /// Stores the chosen preset's id and then refreshes every pooled tile, so exactly the tile
        /// whose data matches shows as selected before listeners hear the data index.
        /// </summary>
        private void OnTileItemSelectClicked(AvatarPresetPoolItem item)
        {
            currentSelectedPresetId = dataItems[item.DataIndex].Id;
            foreach (var currentItem in itemPool)
            {
                ToggleTileSelect(currentItem);
            }
            ItemSelectClicked?.Invoke(item.DataIndex);
        }

        private void OnTileItemEditClicked(AvatarPresetPoolItem item)
        {
            ItemEditClicked?.Invoke(item.DataIndex);
        }

        private void OnScroll(float scrollValue)
        {
            UpdateItems();
        }

        private void UpdateItems()
        {
            TryReorderItemPool();
            UpdateTileOpacities();
        }

        /// <summary>
        /// The pool always covers consecutive indices, so a tile moved from one end to the other
        /// changes its index by PoolSize. For example, the first tile at index 0, once it is more
        /// than 4950 px left of centre, becomes index 16 at left 16 * 550 + 520 = 9320. Each call
        /// moves at most one tile per direction, so a fast scroll catches up over several calls.
        /// </summary>
        private void TryReorderItemPool()
        {
            if (itemPool.Count == 0)
                return;

            var first = itemPool.First.Value;
            var last = itemPool.Last.Value;
            
            // No forward move once the last tile already shows the final preset.
            if (last.DataIndex + 1 < dataItems.Count)
            {
                // if item is left from the center
                if (first.Element.worldBound.xMin < scrollView.worldBound.center.x - RecyclingThreshold)
                {
                    itemPool.RemoveFirst();
                    itemPool.AddLast(first);
                    first.DataIndex +=  PoolSize;
                    SetItem(first);
                }
            }
            
            // No backward move once the first tile already shows index 0.
            if (first.DataIndex > 0)
            {
                if (last.Element.worldBound.xMax > scrollView.worldBound.center.x + RecyclingThreshold)
                {
                    itemPool.RemoveLast();
                    itemPool.AddFirst(last);
                    last.DataIndex -= PoolSize;
                    SetItem(last);
                }
            }
        }

        /// <summary>
        /// Computes alpha = clamp(1 - (d - 330) / 470, 0.3, 1) from the horizontal distance d
        /// between centres. For example, d &lt;= 330 gives full opacity, d = 565 gives 0.5, and d
        /// &gt;= about 659 gives the floor of 0.3.
        /// </summary>
        public void UpdateTileOpacities()
        {
            float viewCenter = scrollView.worldBound.center.x;
            
            foreach (var item in itemPool)
            {
                float itemCenter = item.Element.worldBound.center.x;
                float distance = Mathf.Abs(itemCenter - viewCenter);
                var fadeMargin = 330f;
                var fadeMaxDistance = 800f; 
                var minAlpha = 0.3f;

                float alpha = Mathf.Clamp(1f - (distance - fadeMargin) / (fadeMaxDistance - fadeMargin), minAlpha, 1f);
                item.Element.style.opacity = alpha;
            }
        }
        
        /// <summary>
        /// Moves the tile to its slot and shows the spinner at once, then starts the texture load
        /// without awaiting it.
        /// </summary>
        private void SetItem(AvatarPresetPoolItem item)
        {
            item.Element.style.left = item.DataIndex * ItemWidth + Margin;
            item.Tile.SetLoading();
            
            SetItemAndTexture(item).AsyncCall();
        }

        /// <summary>
        /// Tiles whose index is past the data are left as they are. With no selected id, every tile
        /// is shown unselected.
        /// </summary>
        private void ToggleTileSelect(AvatarPresetPoolItem item)
        {
            if(dataItems.Count <= item.DataIndex) return;
            
            if (currentSelectedPresetId?.Equals(dataItems[item.DataIndex].Id)  == true)
            {
                item.Tile.SetSelected();
                return;
            }

            item.Tile.SetUnselected();
        }

        /// <summary>
        /// Remembers the index it was started for. The UI update is scheduled on the scroll view so
        /// that it runs on the panel's scheduler. If the tile was recycled while loading, the
        /// texture is dropped and a load for the tile's new index begins.
        /// </summary>
        private async Task SetItemAndTexture(AvatarPresetPoolItem item)
        {
            var itemIndex = item.DataIndex;
            var loadTask = loadItemAsync(item.DataIndex);

            var texture = await loadTask;
            
            scrollView.schedule.Execute(() =>
            {
                if (item.DataIndex == itemIndex)
                {
                    item.Tile.Set(dataItems[item.DataIndex].Title, texture);
                    ToggleTileSelect(item);
                }
                else
                {
                    SetItemAndTexture(item).AsyncCall();
                }
            });
        }

        /// <summary>
        /// A fixed width with flexShrink 0 keeps the row layout from compressing the tile.
        /// </summary>
        private TemplateContainer CreateItemElement()
        {
            var itemElement = presetTemplate.CloneTree();
            itemElement.AddToClassList("avatar-preset-tile");
            itemElement.style.width = ItemWidth;
            itemElement.style.flexShrink = 0;
            itemElement.style.opacity = 1;
            
            return itemElement;
        }
    }
}
