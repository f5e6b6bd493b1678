/*
 * Displays a horizontally scrolling strip of items supplied by IHorizontalListViewDataSource,
 * creating only those that overlap the viewport. ReloadData must run first, with DataSource set:
 * it caches each item's left offset and the total width, discards existing items, then calls
 * LayoutChildren, which sizes Content and runs LayoutItems. Every scroll change calls LayoutItems
 * again, which releases items that left the window (recycling, destroying or parking them) and
 * fetches or reuses items for indices now inside it. Visibility changes are flagged during layout
 * and reported once per frame from Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PeldaRia.UI.ListView
{
    public class UIHorizontalListView : UIScrollView, IPointerClickHandler, IListView
    {
        /// <summary>
        /// Raised with the index of the item under a pointer click; clicks in the margins or past
        /// the last item raise nothing.
        /// </summary>
        public ItemClickedEvent OnItemClick = new ItemClickedEvent();
        public UnityEvent OnVisibleItemsChanged = new UnityEvent();

        public IHorizontalListViewDataSource DataSource { get; set; }

        public float LeftMargin { get; set; }

        public float RightMargin { get; set; }

        private const int MaxRecycledItemCount = int.MaxValue;

        /// <summary>
        /// Items currently inside the viewport window, keyed by item index; the sorted keys make
        /// VisibleIndices come out in ascending order.
        /// </summary>
        private readonly SortedDictionary<int, UIListViewItem> activeItems = new SortedDictionary<int, UIListViewItem>();
        /// <summary>
        /// Items with AutoDestroy false that scrolled out of the window; they are kept at
        /// InactivePosition under their index and reused when that index becomes visible again.
        /// </summary>
        private readonly SortedDictionary<int, UIListViewItem> inactiveItems = new SortedDictionary<int, UIListViewItem>();
        /// <summary>
        /// Pools of released items keyed by RecycleId, handed back first-in first-out by
        /// GetRecycledItem.
        /// </summary>
        private readonly SortedDictionary<string, Queue<UIListViewItem>> recycledItems = new SortedDictionary<string, Queue<UIListViewItem>>();

        private int itemCount;
        /// <summary>
        /// Left edge of each item along the content, starting at LeftMargin; filled by ReloadData
        /// and indexed by item index.
        /// </summary>
        private float[] itemOffsets;
        /// <summary>
        /// Right edge of the last item, excluding RightMargin; GetItemEndOffset also uses it as the
        /// end of the last item.
        /// </summary>
        private float contentWidth;

        /// <summary>
        /// Set whenever layout adds or removes an active item and cleared in Update, so listeners
        /// hear at most once per frame.
        /// </summary>
        private bool activeItemsChanged;

        protected override void Initialize()
        {
            base.Initialize();

            Vertical = false;
            HorizontalScrollBarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;

            OnValueChanged.AddListener(OnScroll);
        }

        protected override void Start()
        {
            base.Start();

            // Initialize turns Vertical off, so the vertical scroll bar object is removed once at
            // start.
            Destroy(VerticalScrollBar.gameObject);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Content is at least as wide as the viewport, so a short list still fills it;
            // otherwise it spans the last item's right edge plus RightMargin.
            Content.Size = new Vector2(Mathf.Max(Width, contentWidth + RightMargin), Height);

            LayoutItems();
        }

        /// <summary>
        /// Rebuilds the cached geometry from DataSource and throws away all existing items, so
        /// every visible index is fetched anew. Example: LeftMargin 10 and widths 50 and 30 give
        /// itemOffsets [10, 60] and contentWidth 90.
        /// </summary>
        public void ReloadData()
        {
            float offset = LeftMargin;

            itemCount = DataSource.GetItemCount(this);
            itemOffsets = new float[itemCount];

            for (int i = 0; i < itemCount; ++i)
            {
                itemOffsets[i] = offset;
                offset += DataSource.GetItemWidth(this, i);
            }

            contentWidth = offset;

            // Active items are recycled whatever their AutoDestroy flag; only those without a
            // RecycleId, or whose queue is full, are destroyed.
            foreach (UIListViewItem item in activeItems.Values)
            {
                if (!RecycleItem(item))
                {
                    Destroy(item.gameObject);
                }
            }

            activeItems.Clear();

            // Parked items are destroyed outright rather than pooled.
            foreach (UIListViewItem item in inactiveItems.Values)
            {
                Destroy(item.gameObject);
            }

            inactiveItems.Clear();

            // Resizes Content to the new width and lays out the window, which asks DataSource for
            // the visible items again.
            LayoutChildren();
        }

        protected override void Update()
        {
            base.Update();

            // Notification is deferred to here, so several layout passes in one frame raise
            // OnVisibleItemsChanged only once.
            if (activeItemsChanged)
            {
                OnVisibleItemsChanged.Invoke();
                activeItemsChanged = false;
            }
        }

        /// <summary>
        /// Returns null for indices outside the current window, including parked ones.
        /// </summary>
        public UIListViewItem GetVisibleItem(int index)
        {
            return activeItems.GetValueOrDefault(index);
        }

        /// <summary>
        /// Looks in the active items first, then in the parked ones; null means the index has no
        /// live item and DataSource must provide one.
        /// </summary>
        public UIListViewItem GetItem(int index)
        {
            UIListViewItem result = activeItems.GetValueOrDefault(index);

            if (result != null)
            {
                return result;
            }

            return inactiveItems.GetValueOrDefault(index);
        }

        public UIListViewItem[] VisibleItems
        {
            get
            {
                return activeItems.Values.ToArray();
            }
        }

        public int[] VisibleIndices
        {
            get
            {
                return activeItems.Keys.ToArray();
            }
        }

        /// <summary>
        /// Shows exactly the items overlapping [ContentOffsetX, ContentOffsetX + Width]. Each edge
        /// maps to an index, to int.MinValue (before the first item) or to int.MaxValue (past the
        /// last). Items outside that range are released first, then the loop walks from the left
        /// index up to the one after the right index. Example: offsets [10, 60], contentWidth 90
        /// and a window from 0 to 70 give MinValue and 1; end becomes int.MaxValue, and the loop
        /// skips to 0 and shows items 0 and 1.
        /// </summary>
        private void LayoutItems()
        {
            float offsetLeft = ContentOffsetX;
            float offsetRight = offsetLeft + Width;

            int indexLeft = GetIndex(offsetLeft);
            int indexRight = GetIndex(offsetRight);

            HandleInactiveItems(indexLeft, indexRight);

            int index = indexLeft;
            // GetNextIndex makes the bound exclusive. For the last index or past-the-end it yields
            // int.MaxValue. For int.MinValue it yields 0, so a window lying wholly left of the
            // first item shows nothing.
            int end = GetNextIndex(indexRight);

            while (index < end)
            {
                // The left edge is before the first item, so start at the first index instead.
                if (index == int.MinValue)
                {
                    index = GetNextIndex(index);
                    continue;
                }

                UIListViewItem item = GetItem(index);

                if (item == null)
                {
                    // DataSource supplies the item, possibly one taken from GetRecycledItem; it
                    // gets this list's content as parent and its cached width and offset.
                    item = DataSource.GetItem(this, index);
                    item.Parent = Content.transform;
                    item.Width = DataSource.GetItemWidth(this, index);
                    item.Position = new Vector2(itemOffsets[index], 0.0f);
                }

                // Items found in inactiveItems are reactivated here and moved back from
                // InactivePosition, where they were set when parked.
                if (!activeItems.ContainsKey(index))
                {
                    item.Position = new Vector2(itemOffsets[index], 0.0f);
                    item.Height = Height;
                    activeItems[index] = item;

                    activeItemsChanged = true;
                }

                // Removing it from the parked set after activation keeps an item from being
                // tracked in both dictionaries.
                inactiveItems.Remove(index);
                index = GetNextIndex(index);
            }
        }

        /// <summary>
        /// Releases active items whose index lies outside the inclusive window. Indices are
        /// gathered first because the sorted dictionary cannot be changed while it is enumerated.
        /// With indexLeft at int.MinValue nothing is dropped on the left, and with indexRigth at
        /// int.MaxValue nothing is dropped on the right. When the list is empty both are
        /// int.MaxValue, so every active item goes.
        /// </summary>
        private void HandleInactiveItems(int indexLeft, int indexRigth)
        {
            List<int> indices = new List<int>();

            foreach (int index in activeItems.Keys)
            {
                if (index < indexLeft || index > indexRigth)
                {
                    indices.Add(index);
                }
            }

            foreach (int index in indices)
            {
                UIListViewItem item = activeItems[index];

                activeItems.Remove(index);
                activeItemsChanged = true;

                // AutoDestroy items go to the recycle pool or, failing that, are destroyed; the
                // others are parked off-screen so their state survives until the index returns.
                if (item.AutoDestroy)
                {
                    if (!RecycleItem(item))
                    {
                        Destroy(item.gameObject);
                    }
                }
                else
                {
                    item.Position = InactivePosition;
                    inactiveItems[index] = item;
                }
            }
        }

        /// <summary>
        /// Returns false when the item cannot be pooled (no RecycleId, or the queue already holds
        /// MaxRecycledItemCount items); callers then destroy it.
        /// </summary>
        private bool RecycleItem(UIListViewItem item)
        {
            if (String.IsNullOrEmpty(item.RecycleId))
            {
                return false;
            }

            if (!recycledItems.TryGetValue(item.RecycleId, out Queue<UIListViewItem> items))
            {
                items = new Queue<UIListViewItem>();
                recycledItems[item.RecycleId] = items;
            }

            if (items.Count >= MaxRecycledItemCount)
            {
                return false;
            }

            item.Position = InactivePosition;

            items.Enqueue(item);

            return true;
        }

        /// <summary>
        /// Hands out pooled items in the order they were released, or null when nothing is queued
        /// under the id. A returned item still sits at InactivePosition until layout places it.
        /// </summary>
        public UIListViewItem GetRecycledItem(string recycleId)
        {
            if (recycledItems.TryGetValue(recycleId, out Queue<UIListViewItem> items) && items.Count > 0)
            {
                return items.Dequeue();
            }

            return null;
        }

        /// <summary>
        /// Linear search by Equals over active, then parked items; int.MinValue means the item is
        /// not tracked, for example because it has been pooled.
        /// </summary>
        public int GetIndex(UIListViewItem item)
        {
            foreach (var pair in activeItems)
            {
                if (pair.Value.Equals(item))
                {
                    return pair.Key;
                }
            }

            foreach (var pair in inactiveItems)
            {
                if (pair.Value.Equals(item))
                {
                    return pair.Key;
                }
            }

            return int.MinValue;
        }

        /// <summary>
        /// Maps a content offset to the index whose span [itemOffsets[i], end) contains it. With
        /// offsets [10, 60] and contentWidth 90, 5 gives int.MinValue, 60 gives 1, and 90 or more
        /// gives int.MaxValue; MaxRecycledItemCount doubles as the past-the-end marker. An empty
        /// list always gives int.MaxValue. The scan is linear in itemCount.
        /// </summary>
        public int GetIndex(float offset)
        {
            if (itemCount == 0)
            {
                return MaxRecycledItemCount;
            }

            if (offset < itemOffsets[0])
            {
                return int.MinValue;
            }

            for (int i = 0; i < itemCount; ++i)
            {
                if (offset >= itemOffsets[i] && offset < GetItemEndOffset(i))
                {
                    return i;
                }
            }

            return MaxRecycledItemCount;
        }

        /// <summary>
        /// Steps forward through the indices. int.MaxValue stays int.MaxValue, int.MinValue moves
        /// to the first index, and stepping past the last index gives int.MaxValue.
        /// </summary>
        private int GetNextIndex(int index)
        {
            if (index == MaxRecycledItemCount)
            {
                return index;
            }

            if (index == int.MinValue)
            {
                return GetFirstIndex();
            }

            if (index < itemCount - 1)
            {
                return index + 1;
            }

            return MaxRecycledItemCount;
        }

        private int GetFirstIndex()
        {
            if (itemCount <= 0)
            {
                return MaxRecycledItemCount;
            }

            return 0;
        }

        /// <summary>
        /// The last item ends at contentWidth; any other item ends where the next one starts.
        /// </summary>
        private float GetItemEndOffset(int index)
        {
            if (index == itemCount - 1)
            {
                return contentWidth;
            }

            return itemOffsets[index + 1];
        }

        /// <summary>
        /// Registered on OnValueChanged in Initialize, so every scroll movement re-runs layout.
        /// </summary>
        private void OnScroll(Vector2 value)
        {
            LayoutItems();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Converts the press position into Content's local space, whose x is then compared
            // with the cached item offsets.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(Content.RectTransform, eventData.position, eventData.pressEventCamera, out Vector2 localPos);

            // screen space y to UI space y
            localPos *= new Vector2(1.0f, -1.0f);

            int index = GetIndex(localPos.x);

            // The sentinel results mean the click hit the left margin, the right margin or empty
            // space past the last item.
            if (index != int.MinValue && index != MaxRecycledItemCount)
            {
                OnItemClick.Invoke(index);
            }
        }

        public class ItemClickedEvent : UnityEvent<int>
        {
        }
    }
}
