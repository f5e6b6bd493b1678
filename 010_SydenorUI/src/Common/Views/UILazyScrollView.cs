/*
 * A vertical scroll list that creates its rows only when they are needed: subclasses supply
 * CreateItem(row), and UpdateList appends new rows while the content's bottom is near the view's
 * bottom. Every scroll change and layout pass runs UpdateList, which stacks the existing items top
 * to bottom with Spacing between them and sizes the content to fit. Empty or hidden items are
 * parked at x 8000 and add no height. Subclasses edit the list with AddItem, InsertAfter,
 * ReplaceItem and Clear; InsertAfter and Clear also request a new layout.
 */
using Sydenor.UI.Common.Content.ContainerViews;
using PeldaRia.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sydenor.UI.Common.Views
{
    public abstract class UILazyScrollView<T> : UIScrollView where T : UIRect
    {
        /// <summary>
        /// Rows in display order; for lazily added rows, the index matches the row passed to
        /// CreateItem.
        /// </summary>
        private readonly List<T> items = new List<T>();
        private Insets margins = Insets.zero;
        /// <summary>
        /// While false, UpdateList does nothing, so neither creation nor stacking happens.
        /// </summary>
        private bool enableUpdateItems = true;
        private float spacing;

        /// <summary>
        /// While false, SetItemLeft parks every item off to the side.
        /// </summary>
        protected bool itemsVisible = true;

        // we load next elements if bottom of view is loading area from actual bottom
        private const float LoadingArea = 30;

        protected UILazyScrollView() { }

        /// <summary>
        /// Vertical only, with a hidden scrollbar; each scroll change reruns UpdateList so new rows
        /// load while scrolling.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            Horizontal = false;
            SetScrollbarThickness(0);
            OnValueChanged.AddListener((_) => { UpdateList(); });

            EnsureVisibleVerticalMargins = new Vector2(40, 40);
        }

        protected override void Start()
        {
            base.Start();
            // Forces the first layout pass, which runs UpdateList and so creates the first rows.
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Nothing can be placed until the view has a size.
            if (Width <= 0f || Height <= 0f)
            {
                return;
            }
            
            UpdateList();
            // Destroyed items are skipped; the rest get their horizontal position and the view's
            // full width.
            items
                .Where(item => !item.IsDestroyed())
                .ToList()
                .ForEach(item =>
                {
                    SetItemLeft(item);
                    item.Width = Width;
                });
        }

        /// <summary>
        /// Empty data containers, and every item while the list is hidden, are moved to x 8000
        /// instead of being deactivated, so they keep their slot in the list.
        /// </summary>
        protected void SetItemLeft(UIRect item)
        {
            if (item is DataContainerView itemView && itemView.EmptyContent)
            {
                item.Left = 8000;
            }
            else if (!itemsVisible)
            {
                item.Left = 8000;
            }
            else
            {
                item.Left = 0;
            }
        }

        protected T GetItem(int row)
        {
            if (items.Count <= row)
            {
                return null;
            }

            return items[row];
        }

        /// <summary>
        /// Out-of-range rows are ignored; the old item is destroyed unless destroy is false, in
        /// which case the caller keeps it.
        /// </summary>
        protected void ReplaceItem(T item, int row, bool destroy = true)
        {
            if (items.Count <= row)
            {
                return;
            }

            if (destroy)
            {
                Destroy(items[row].gameObject);
            }
            
            items[row] = item;
            item.Parent = Content.transform;
            item.Left = Margins.left;
        }
        
        /// <summary>
        /// Destroys and drops every item from index from onward; earlier items stay.
        /// </summary>
        protected void Clear(int from = 0)
        {
            if (items.Count == 0)
            {
                return;
            }
            
            items.Skip(from).ToList().ForEach(item => { Destroy(item.gameObject); });
            items.RemoveRange(from, items.Count - from);
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Does nothing when the anchor item is not in the list.
        /// </summary>
        protected void InsertAfter(T item, T newItem)
        {
            int index = items.IndexOf(item);
            if (index < 0)
            {
                return;
            }

            items.Insert(index + 1, newItem);
            newItem.Parent = Content.transform;
            newItem.Left = 0;
            NeedsLayoutChildren = true;
        }
        
        /// <summary>
        /// Returns the live list, so changes made through it change the view's items directly.
        /// </summary>
        protected List<T> GetItems()
        {
            return items;
        }
        
        protected int ItemCount => items.Count;

        protected void EnableUpdateItems(bool enable)
        {
            if (enableUpdateItems == enable)
            {
                return;
            }
            
            enableUpdateItems = enable;
            if (enable)
            {
                NeedsLayoutChildren = true;
            }
        }

        /// <summary>
        /// A null from CreateItem makes this return false, which ends UpdateList's loading loop.
        /// </summary>
        protected bool AddItem(T item)
        {
            if (item == null)
            {
                return false;
            }
            
            items.Add(item);
            item.Parent = Content.transform;
            SetItemLeft(item);
            OnItemAdded(item);

            return true;
        }

        protected virtual void OnItemAdded(T item)
        {
        }

        private bool AddItem(int index)
        {
            return AddItem(CreateItem(index));
        }

        /// <summary>
        /// True when Content.Bottom is less than Height plus LoadingArea.
        /// </summary>
        private bool ShouldLoadNext()
        {
            if (Height > Content.Bottom - LoadingArea)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Makes UpdateList append one row even when ShouldLoadNext is false; further rows follow
        /// only if the bottom is then near.
        /// </summary>
        public void ForceAddItem()
        {
            UpdateList(true);
        }

        private void UpdateList(bool forceAdd = false)
        {
            if (!enableUpdateItems) return;

            // Starts one spacing above the top margin so the first item lands exactly at
            // margins.top: with top 10 and spacing 5, the first Top is 10, and after a 100-high
            // item the next starts at 115.
            var itemOffsetY = margins.top - spacing;
            var existingCount = items.Count;

            // Walks the existing items and, past them, creates rows while loading is wanted; it
            // stops as soon as a layout is pending or CreateItem yields null.
            for (var i = 0; !NeedsLayoutChildren && (items.Count > i || (ShouldLoadNext() || forceAdd) && AddItem(i)); i++)
            {
                // The forced row has been added by now, so later rows need ShouldLoadNext again.
                if (i >= existingCount) forceAdd = false;

                var item = items[i];
                item.Top = itemOffsetY + Spacing;

                // Zero-height or empty items keep their place but add no offset, so the next item
                // starts at the same offset.
                bool itemRendered = item.Height > 0;
                if (item is DataContainerView && (item as DataContainerView).EmptyContent)
                    itemRendered = false;
                
                if (itemRendered)
                {
                    itemOffsetY = item.Bottom;
                    // The content grows with each item, so ShouldLoadNext sees the new bottom
                    // within this same loop.
                    Content.Height = itemOffsetY;
                }
            }

            // The final height adds the bottom margin; it is skipped when a layout is pending,
            // since that pass redoes the stacking.
            if (!NeedsLayoutChildren) Content.Height = itemOffsetY + Margins.bottom;
        }

        /// <summary>
        /// Converts the item to content coordinates, then scrolls so its containing row is in view,
        /// if that row fits in the view, and finally so the item itself is, each time keeping
        /// EnsureVisibleVerticalMargins.
        /// </summary>
        public override void EnsureVisible(UIRect item)
        {
            var center = Vector2.zero;

            if (!item.TryGetPositionInParent(Content, out center)) return;

            var bounds = new Rect(center, item.Size);

            // find if the item is contained in any of the list items
            UIRect parentItem = null;
            var childParent = item.Parent;

            // important to check for childParent != null in the loop check
            // because the item may not be placed inside this scroll view
            while (parentItem == null && childParent != null && childParent != transform)
            {
                // Climbs the parents until one is a list row, stopping at this view.
                parentItem = items.FirstOrDefault(x => x.transform == childParent);
                childParent = childParent.parent;
            }

            float adjustedOffsetY;
            if (parentItem != null && Height > parentItem.Height && NeedsAdjustContentOffset(ContentOffsetY, Height, parentItem.Top, parentItem.Bottom, EnsureVisibleVerticalMargins, out adjustedOffsetY))
            {
                ContentOffsetY = adjustedOffsetY;
            }

            if (item != null && NeedsAdjustContentOffset(ContentOffsetY, Height, bounds.yMin, bounds.yMax, EnsureVisibleVerticalMargins, out adjustedOffsetY))
            {
                ContentOffsetY = adjustedOffsetY;
            }
        }

        /// <summary>
        /// Changing spacing or margins requests a layout, so the rows are stacked again.
        /// </summary>
        public float Spacing
        {
            get => spacing;
            set
            {
                spacing = value;
                NeedsLayoutChildren = true;
            }
        }

        public Insets Margins
        {
            get => margins;
            set
            {
                margins = value;
                NeedsLayoutChildren = true;
            }
        }

        protected abstract T CreateItem(int row);
    }
}
