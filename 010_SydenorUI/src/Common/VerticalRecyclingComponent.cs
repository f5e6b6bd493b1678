/*
 * Makes a vertical list virtual by keeping live views only for items near the viewport and reusing
 * hidden ones from a stack pool. It sits on the content UIRect. Each Update measures the content's
 * offset inside ViewportRect and, if the offset moved or an update was forced, runs
 * UpdateVisibility. That method pools items outside the viewport plus margin, then adds new items
 * from the edge of the visible set in the scroll direction. Item geometry comes from
 * GetItemVerticalRange, new views from CreateItem, and content from SetItem. GetItemVerticalRange
 * and CreateItem must be set before Update runs with a positive TotalItemCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Common.Factories;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UI;


namespace Sydenor.UI.Common {

    [RequireComponent(typeof(UIRect))]
    public class VerticalRecyclingComponent<T>: MonoBehaviour where T : UIRect {
        [Range(0, 100)]
        public int StartPreloading;

        [Range(0, 1000)]
        public float ShowItemMargin = 200;

        /// <summary>
        /// Returns the (top, bottom) of the item at an index, in content coordinates.
        /// </summary>
        public Func<Int32, ValueTuple<float, float>> GetItemVerticalRange;
        public Func<T> CreateItem { get; set; }
        public Action<T, int> SetItem;
        public Action VisibleItemsChanged;
        public Action<int> NeedsPreloadItems;

        private UIRect viewportRect;

        private int totalItemCount;
        public int TotalItemCount {
            get => this.totalItemCount;
            set {
                if (this.totalItemCount != value) {
                    this.totalItemCount = value;
                    // Allows one new preload request after the item count changes.
                    this.requestedLoadMore = false;
                    this.forceUpdateVisibility = true;
                }
            }
        }

        private readonly Stack<T> trashedItems = new Stack<T>();

        private float contentViewportDistance = 0;
        private float oldPos = float.MaxValue;

        private Dictionary<int, T> visibleItems = new Dictionary<int, T>();

        /// <summary>
        /// Lowest visible index, because UpdateVisibility keeps the dictionary ordered by key; 0
        /// when nothing is visible.
        /// </summary>
        public int FirstVisibleItem => this.visibleItems.FirstOrDefault().Key;
        public Dictionary<int, T> VisibleItems => new Dictionary<int, T>(this.visibleItems);

        private bool forceUpdateVisibility = true;

        public UIRect ViewportRect {
            get => this.viewportRect;
            set {
                this.viewportRect = value;
                // Resizing the viewport triggers a full rebuild through OnSizeChanged.
                this.ViewportRect.SizeChanged += this.OnSizeChanged;
            }
        }
        public UIRect ContentRect { get; set; }
        public bool ClearIsNeeded { get; set; }
        [SerializeField]
        bool requestedLoadMore = false;
        private float averageVisibleCount = 0;

        public void ForceUpdateVisibility() {
            forceUpdateVisibility = true;
        }

        private void Awake()
        {
            this.ContentRect = GetComponent<UIRect>();
        }

        protected void Update()
        {
            if (ClearIsNeeded) {
                ClearIsNeeded = false;
                Clear();
            }
            if (TotalItemCount <= 0 || this.ViewportRect == null) {
                return;
            }
            if (ViewportRect == null) {
                return;
            }

            if (ContentRect.TryGetPositionInParent(ViewportRect, out var pos)) {
                this.contentViewportDistance = pos.y;
            }

            // oldPos starts at float.MaxValue, so the first measured update gets a direction of 1.
            var direction = Math.Sign(this.oldPos - this.contentViewportDistance);

            // Also refreshes while at most one item is visible but more exist.
            if (this.forceUpdateVisibility || direction != 0 || visibleItems.Count <= 1 && TotalItemCount > 1) {
                UpdateVisibility(direction);
                // A running average that halves old weight: 0 then 10 gives 5, then another 10
                // gives 7.5.
                averageVisibleCount = (averageVisibleCount + visibleItems.Count) * 0.5f;
                this.oldPos = this.contentViewportDistance;
                this.forceUpdateVisibility = false;
            }    
        }

        private void Clear() {
            ClearVisibleItems();
            ReduceRecyclingPool();
            forceUpdateVisibility = true;
        }

        private T GetItem() {
            var recycled = this.RecycleItem();
            if (recycled != null) {
                return recycled;
            }
            // Pooled items come first; returns null when no factory is set.
            return this.CreateItem == null ? null : this.CreateItem();
        }
        

        private void UpdateVisibility(int direction) {
            if (direction == 0) {
                direction = 1;
            }
            bool change = false;
            this.visibleItems.ToList()
                .Where(kv => !this.IsItemVisible(kv.Key, this.ShowItemMargin, this.ShowItemMargin))
                .ForEach(kv => {
                    this.TrashItem(kv.Value, kv.Key);
                    change = true;
                });

            // Starts just past the last visible index for a positive direction, just before the
            // first for a negative one, or at 0 when nothing is visible. It stops at the list
            // bounds or at the first hidden index after something changed. Example: visible 5..9
            // with direction 1 starts at 10.
            for (var i = this.visibleItems.Count > 0 ? direction > 0 ? this.visibleItems.LastOrDefault().Key + 1 : this.visibleItems.FirstOrDefault().Key - 1 : 0; i >= 0 && i < this.TotalItemCount; i += direction) {
                if (this.IsItemVisible(i, this.ShowItemMargin, this.ShowItemMargin)) {
                    var item = this.GetItem();
                    item.Active = true;
                    this.visibleItems.Add(i, item);
                    this.SetItem?.Invoke(item, i);
                    change = true;
                } else if (change) {
                    break;
                }
            }
            // Sorts by index again so the first and last entries are the lowest and highest
            // visible indexes.
            this.visibleItems = this.visibleItems.OrderBy(kv => kv.Key).ToDictionary(kv => kv.Key, kv => kv.Value);
            if (change) {
                this.VisibleItemsChanged?.Invoke();
            }

            // Example: total 50, StartPreloading 10, visible 38..42 gives 38 + 5 = 43 > 40, so
            // preloading is requested once with 50.
            if (!requestedLoadMore && this.FirstVisibleItem + this.visibleItems.Count > this.TotalItemCount - StartPreloading) {
                requestedLoadMore = true;
                this.NeedsPreloadItems?.Invoke(this.TotalItemCount);
            }
        }

        private bool IsItemVisible(int index, float upperMargin = 0f, float lowerMargin = 0f) {
            if (index < 0) {
                return false;    
            }
            var (top, bottom) = GetItemVerticalRange(index);
            var pos = this.contentViewportDistance + upperMargin;
            var vpHeight = ViewportRect.Height + lowerMargin;
            var invPos = vpHeight - this.contentViewportDistance;
            // An edge at y counts when -distance - upperMargin < y < viewport height + lowerMargin
            // - distance; the item is visible if either its top or bottom edge does.
            return pos + top > 0 && invPos > top || pos + bottom > 0 && invPos > bottom;
        }

        private void OnSizeChanged() {
            // Clears everything, so the rebuild starts again from index 0.
            Clear();
            UpdateVisibility(1);
        }

        private T RecycleItem() {
            if (this.trashedItems.Count > 0) {
                var item = this.trashedItems.Pop();
                item.Active = true;
                return item;
            }
            return null;
        }

        private void TrashItem(T item, int index) {
            item.Active = false;
            this.trashedItems.Push(item);
            this.visibleItems.Remove(index);
        }

        private void ClearVisibleItems() {
            this.visibleItems.ToList().ForEach(kv => this.TrashItem(kv.Value, kv.Key));
            this.visibleItems.Clear();
        }

        private void ReduceRecyclingPool() {
            // Keeps at most the rounded-up average visible count in the pool and destroys the
            // rest.
            var itemsCount = Mathf.CeilToInt(averageVisibleCount);
            while (this.trashedItems.Count > itemsCount) {
                Destroy(this.trashedItems.Pop().gameObject);
            }
        }
    }
}
