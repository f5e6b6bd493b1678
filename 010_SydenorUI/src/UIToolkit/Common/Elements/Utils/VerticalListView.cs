/*
 * Virtualizes a vertical list: the element is sized to item height times data count, but only rows
 * inside the visible area plus an overdraw margin exist as absolutely positioned children. Layout
 * changes, scroll changes on an observed ScrollView, and data or setting changes all lead into
 * GeometryChanged. GeometryChanged releases out-of-range items to a pool, takes new ones from it,
 * binds them and re-sorts the children by index. Reload rebuilds the pool so template and size
 * changes take effect, while appending to the data skips that rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Pool;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
    [UxmlElement]
    public class VerticalListView : VisualElement
    {
        public const string UssClassName = "vertical-list-view";
        public const string ItemClassName = "vertical-list-view__item";
        public const string PlaceholderItemClassName = ItemClassName + "--placeholder";

        private VisualTreeAsset template;
        private float itemHeight = 100f;
        private int overdrawItems = 3;
        
        private ScrollView scrollViewToObserve;
        private ObjectPool<VisualElement> itemPool;
        
        private readonly List<VisualElement> allCreatedItems = new();
        private readonly Dictionary<int, VisualElement> displayedItems = new();
  
        private IList data;
        private bool IsEmpty => data == null || data.Count == 0;
        /// <summary>
        /// With no data inside UI Builder, three placeholder rows are reported so the layout can be
        /// previewed; otherwise this is the real count, or zero for null data.
        /// </summary>
        private int DataCount => IsEmpty && this.IsDisplayedInBuilder() ? 3 : data?.Count ?? 0;        
        /// <summary>
        /// This is the upper clamp for visible indices. With zero items it is still 0, so index 0
        /// stays in range and the DataCount filter in GeometryChanged drops it.
        /// </summary>
        private int MaxDataIndex => IsEmpty && this.IsDisplayedInBuilder() ? 2 : Mathf.Max(DataCount - 1, 0);
                
        /// <summary>
        /// A null content container means nothing can be added through Add; items go in through
        /// hierarchy.Add instead.
        /// </summary>
        public override VisualElement contentContainer => null;        
        public IReadOnlyList<VisualElement> AllCreatedItems => allCreatedItems;
        public VisualElement RelativeRoot { get; set; }
        
        public ScrollView ScrollViewToObserve 
        { 
            get => scrollViewToObserve;
            set
            {
                if (scrollViewToObserve == value) return;
                
                // The old scroller is unsubscribed first so it no longer drives this list after
                // the switch.
                if (scrollViewToObserve != null) { scrollViewToObserve.verticalScroller.valueChanged -= OnScrollValueChanged; }
                scrollViewToObserve = value;
                if (scrollViewToObserve != null) { scrollViewToObserve.verticalScroller.valueChanged += OnScrollValueChanged; }
            }
        }

        public Action<VisualElement> OnItemCreate { get; set; }
        public Action<VisualElement, object> OnItemBind { get; set; }
        public Action<VisualElement> OnItemPooled { get; set; }
        public Action<VisualElement> OnItemDestroyed { get; set; }
        public Action OnLoadMoreTrigger { get; set; }
       
        public IList Data
        {
            get => data;
            set
            {
                // An append-only change keeps the displayed items and their bindings, grows the
                // height and fills newly visible rows. For example, [a,b] followed by [a,b,c]
                // takes this path, and any other change goes through Reload.
                if (DataExtended(data, value))
                {
                    data = value;
                    style.height = itemHeight * DataCount;
                    GeometryChanged(null);
                }
                else
                {
                    data = value;
                    Reload();
                }
            }
        }
        
        /// <summary>
        /// Returns true only when both lists are non-null, the new list is strictly longer, and
        /// each old element matches the new one at the same index by reference or by Equals. Lists
        /// of equal length return false and so trigger a reload.
        /// </summary>
        private static bool DataExtended(IList oldData, IList newData)
        {
            if (oldData == null || newData == null)
            {
                return false;
            }
            
            if (newData.Count <= oldData.Count)
            {
                return false;
            }

            for (int i = 0; i < oldData.Count; i++)
            {
                if (oldData[i] != newData[i])
                {
                    if (!object.Equals(oldData[i], newData[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
                
        [UxmlAttribute, Header("List view attributes")]
        public float ItemHeight
        {
            get => itemHeight;
            set
            {
                // The 10..10000 clamp keeps the divisions by itemHeight in GeometryChanged away
                // from zero and bounds the total height.
                float newValue = Mathf.Clamp(value, 10, 10000);
                if (Mathf.Approximately(itemHeight, newValue)) return;
                    itemHeight = newValue;
                Reload();
            }
        }
        
        [UxmlAttribute] 
        public int OverdrawItems
        {
            get => overdrawItems;
            set
            {
                if (overdrawItems == value) return;
                overdrawItems = value;
                Reload();
            }
        }
        
        [UxmlAttribute]
        public VisualTreeAsset ItemTemplate
        {
            get => template;
            set
            {
                if (template == value) return;
                template = value;
                Reload();
            }
        }
        
        public VerticalListView()
        {
            AddToClassList(UssClassName);

            style.flexDirection = FlexDirection.Column;
            style.flexShrink = 0f;
            style.minHeight = 100f;
            
            usageHints = UsageHints.DynamicTransform | UsageHints.GroupTransform;
            RegisterCallback<GeometryChangedEvent>(GeometryChanged);

            // Creates the first pool; the GeometryChanged call inside it does nothing until the
            // element has been laid out.
            Reload();
        }

        protected void Reload()
        {
            // Displayed items go back to the old pool before it is cleared, so OnItemPooled and
            // then OnItemDestroyed fire for them.
            foreach (var item in displayedItems.Values)
            {
                item.RemoveFromHierarchy();

                itemPool?.Release(item);
            }
            displayedItems.Clear();

            itemPool?.Clear();
            // A fresh pool is created so its factory clones the current template. Items cloned
            // from a previous template are never reused.
            itemPool = new ObjectPool<VisualElement>(
                () =>
                {
                    var item = template?.CloneTree() ?? new VisualElement();
                    item.AddToClassList(ItemClassName);
                    
                    allCreatedItems.Add(item);
                    OnItemCreate?.Invoke(item);
                    return item;
                },
                null,
                (item) =>
                {
                    OnItemPooled?.Invoke(item);
                },
                (item) =>
                {
                    // Runs when the pool discards an item, including on Clear, so allCreatedItems
                    // holds only live items.
                    allCreatedItems.Remove(item);                    
                    OnItemDestroyed?.Invoke(item);
                });

            // The height covers every row so an enclosing ScrollView can scroll the full list even
            // though only a few items exist.
            style.height = itemHeight * DataCount;
            GeometryChanged(null);
        }

        private void OnScrollValueChanged(float a) 
        {
            GeometryChanged(null);
        }

        private void GeometryChanged(GeometryChangedEvent a)
        {
            if (!this.IsLayouted()) return;

            var relativeTo = RelativeRoot ?? GetRoot();
            // A negative yMin means the top of the list has scrolled above the root's top edge.
            var rootSpaceContentBox = this.ChangeCoordinatesTo(relativeTo, contentRect);
            Vector2 viewportSize = relativeTo.contentRect.size;
            
            float viewportY = Mathf.Max(0, -rootSpaceContentBox.yMin);
            float viewportHeight = Mathf.Min(layout.size.y, viewportSize.y - rootSpaceContentBox.yMin);

            // For example, with itemHeight 100, overdraw 3, yMin -450 and an 800 viewport,
            // viewportY is 450 and firstIndex is floor(4.5-3)=1. viewportHeight is min(layout
            // height, 1250), which gives lastIndex ceil(12.5+3)=16 when the layout is taller.
            var firstIndex = Mathf.FloorToInt(viewportY / itemHeight - overdrawItems);
            var lastIndex = Mathf.CeilToInt(viewportHeight / itemHeight + overdrawItems);

            var firstItemIndex = Mathf.Clamp(firstIndex, 0, MaxDataIndex);
            var lastItemIndex = Mathf.Clamp(lastIndex, 0, MaxDataIndex);

            bool needToSort = false;

            // ToList takes a snapshot because the dictionary is modified inside the loop.
            foreach (var x in displayedItems.Keys.Where(x => x < firstItemIndex || x > lastItemIndex).ToList()) 
            {
                VisualElement displayedItem = displayedItems[x];
                displayedItem.RemoveFromHierarchy();
                    
                itemPool.Release(displayedItem);
                
                displayedItems.Remove(x);
                needToSort = true;
            }

            var alreadyPresent = displayedItems.Keys;
            // Only indices below DataCount that are not already shown get an item; ToList
            // evaluates the range before the dictionary grows.
            foreach (var i in Enumerable.Range(firstItemIndex, lastItemIndex - firstItemIndex + 1)
                         .Where(x => x < DataCount && !alreadyPresent.Contains(x)).ToList())
            {
                VisualElement item = itemPool.Get();
                item.name = $"Item-{i}";
                // userData stores the data index that the sort below compares.
                item.userData = i;

                displayedItems[i] = item;
                if (OnItemBind != null && !IsEmpty)
                {
                    OnItemBind(item, data[i]);
                }
                // The placeholder class marks the Builder preview rows shown when there is no
                // data.
                item.EnableInClassList(PlaceholderItemClassName, IsEmpty);
                
                // Absolute positioning at i*itemHeight places each row without regard to which
                // siblings exist.
                item.style.position = Position.Absolute;
                item.style.top = i * itemHeight;
                item.style.left = 0;
                item.style.right = 0;
       
                hierarchy.Add(item);
                needToSort = true;
            }

            if (needToSort)
            {
                // Children are re-sorted by index so the hierarchy order matches the visual order
                // after additions and removals.
                this.Sort((l, r) => ((int) l.userData).CompareTo((int) r.userData));
            }
            
            // In the example above with 10 items, lastItemIndex clamps to 9 while lastIndex is 16,
            // so this fires. It fires again on every scroll or geometry change while that remains
            // true.
            if (!IsEmpty && lastIndex > lastItemIndex)
            {
                OnLoadMoreTrigger?.Invoke();                
            }
        }

        #region Helper
         
        /// <summary>
        /// Uses the root from UitkScreen.GetScreen when it returns one, falls back to the panel's
        /// visual tree, and returns null when the element has no panel.
        /// </summary>
        private VisualElement GetRoot() => panel == null ? null : UitkScreen.GetScreen(panel)?.RootVisualElement ?? panel?.visualTree;

        #endregion
    }
}
