/*
 * Shows a vertically scrolling, sectioned list whose optional section headers and rows come from
 * IListViewDataSource, creating only those that overlap the viewport. Each position is a
 * ListViewPath of section and row, with row -1 standing for the header. ReloadData caches the top
 * offset of every section and row, discards existing views and lays out. Each scroll change
 * re-runs LayoutItems, which releases views that left the window and fetches, reuses or refreshes
 * those that entered it. Selection is kept as a set of paths, and every selection change asks
 * DataSource to update the affected item.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace PeldaRia.UI.ListView
{
    public class UIListView : UIScrollView, IListView
    {
        public ItemSelectedEvent OnItemSelected = new ItemSelectedEvent();
        public UnityEvent OnVisibleItemsChanged = new UnityEvent();

        public IListViewDataSource DataSource { get; set; }

        /// <summary>
        /// Turning selection off makes every active item non-interactable, switches off multiple
        /// selection and clears the selection; items laid out later pick up the flag in
        /// LayoutItems.
        /// </summary>
        public bool AllowsSelection
        {
            get => allowsSelection;
            set
            {
                if (allowsSelection != value)
                {
                    allowsSelection = value;

                    foreach (UIListViewItem item in activeItems.Values)
                    {
                        item.Interactable = AllowsSelection;
                    }

                    if (!allowsSelection)
                    {
                        AllowsMultipleSelection = false;
                        DeselectAllItems();
                    }
                }
            }
        }

        /// <summary>
        /// Enabling multiple selection also enables selection; disabling it clears every selection,
        /// even a single one. The two setters call each other but only act on a real change, so the
        /// recursion stops after one round.
        /// </summary>
        public bool AllowsMultipleSelection
        {
            get => allowsMultipleSelection;
            set
            {
                if (allowsMultipleSelection != value)
                {
                    allowsMultipleSelection = value;

                    if (allowsMultipleSelection)
                    {
                        AllowsSelection = true;
                    }
                    else
                    {
                        DeselectAllItems();
                    }
                }
            }
        }

        public float TopMargin { get; set; }

        public float BottomMargin { get; set; }

        /// <summary>
        /// Used only as the cap on each recycle queue, which would need int.MaxValue entries to
        /// reach it.
        /// </summary>
        private const int MaxRecycledItemCount = int.MaxValue;

        /// <summary>
        /// Visible rows keyed by path; headers are tracked separately in activeHeaders and never
        /// appear here.
        /// </summary>
        private readonly SortedDictionary<ListViewPath, UIListViewItem> activeItems = new SortedDictionary<ListViewPath, UIListViewItem>();
        /// <summary>
        /// Rows with AutoDestroy false that left the window; they stay where they were and are
        /// reactivated and refreshed when their path is visible again.
        /// </summary>
        private readonly SortedDictionary<ListViewPath, UIListViewItem> inactiveItems = new SortedDictionary<ListViewPath, UIListViewItem>();
        /// <summary>
        /// Visible headers keyed by section; inactiveHeaders below holds the parked ones the same
        /// way.
        /// </summary>
        private readonly SortedDictionary<int, Header> activeHeaders = new SortedDictionary<int, Header>();
        private readonly SortedDictionary<int, Header> inactiveHeaders = new SortedDictionary<int, Header>();
        private readonly Dictionary<string, Queue<UIListViewItem>> recycledItems = new Dictionary<string, Queue<UIListViewItem>>();

        private int sectionCount;
        private int[] rowCounts;
        /// <summary>
        /// Top of each section, where its header, if any, begins.
        /// </summary>
        private float[] sectionOffsets;
        /// <summary>
        /// Top of each row, indexed by section and then row.
        /// </summary>
        private float[][] rowOffsets;
        /// <summary>
        /// Bottom of the last header or row, excluding BottomMargin.
        /// </summary>
        private float contentHeight;
        /// <summary>
        /// True where the section's header height is positive; a zero height means the section has
        /// no header path at all.
        /// </summary>
        private bool[] hasHeader;

        private bool activeItemsChanged;

        /// <summary>
        /// Selected paths. ReloadData does not clear them, so after a reload a selection still
        /// refers to the same section and row numbers.
        /// </summary>
        private readonly HashSet<ListViewPath> selectedItems = new HashSet<ListViewPath>();
        private bool allowsSelection;
        private bool allowsMultipleSelection;

        protected override void Initialize()
        {
            base.Initialize();

            // The field is set directly, so no active items are touched during initialization.
            allowsSelection = true;

            Horizontal = false;
            VerticalScrollBarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;

            OnValueChanged.AddListener(OnScroll);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Content is at least the viewport height; otherwise it spans the last row plus
            // BottomMargin.
            Content.Size = new Vector2(Width, Mathf.Max(Height, contentHeight + BottomMargin));

            LayoutItems();
        }

        /// <summary>
        /// Recomputes all offsets from DataSource, which must be set, then drops every tracked
        /// view. Example: TopMargin 0, section 0 with header 20 and rows 40 and 40, and section 1
        /// with no header and one row of 30, give sectionOffsets [0, 100], rowOffsets [[20, 60],
        /// [100]], hasHeader [true, false] and contentHeight 130.
        /// </summary>
        public void ReloadData()
        {
            float offset = TopMargin;

            sectionCount = DataSource.GetSectionCount(this);
            rowCounts = new int[sectionCount];
            sectionOffsets = new float[sectionCount];
            rowOffsets = new float[sectionCount][];
            hasHeader = new bool[sectionCount];

            for (int i = 0; i < sectionCount; ++i)
            {
                sectionOffsets[i] = offset;

                float headerHeight = DataSource.GetHeaderHeight(this, i);

                offset += headerHeight;
                hasHeader[i] = headerHeight > 0.0f;

                int itemCount = DataSource.GetRowCount(this, i);

                rowCounts[i] = itemCount;
                rowOffsets[i] = new float[itemCount];

                for (int j = 0; j < itemCount; ++j)
                {
                    rowOffsets[i][j] = offset;
                    offset += DataSource.GetItemHeight(this, i, j);
                }
            }

            contentHeight = offset;

            // Only AutoDestroy views are recycled or destroyed; the others are just forgotten when
            // the dictionaries are cleared, and their objects stay where they are.
            foreach (UIListViewItem item in activeItems.Values)
            {
                if(item.AutoDestroy)
                {
                    if (!RecycleItem(item))
                    {
                        Destroy(item.gameObject);
                    }
                }
            }

            activeItems.Clear();

            foreach (UIListViewItem item in inactiveItems.Values)
            {
                if(item.AutoDestroy)
                {
                    Destroy(item.gameObject);
                }
            }

            inactiveItems.Clear();

            // Headers are never pooled; AutoDestroy headers are destroyed.
            foreach (Header header in activeHeaders.Values)
            {
                if(header.AutoDestroy)
                {
                    Destroy(header.View.gameObject);
                }
            }
            
            activeHeaders.Clear();

            foreach (Header header in inactiveHeaders.Values)
            {
                if(header.AutoDestroy)
                {
                Destroy(header.View.gameObject);
                }
            }

            inactiveHeaders.Clear();

            // Lays out with the new geometry, asking DataSource again for every visible header and
            // row.
            LayoutChildren();
        }

        protected override void Update()
        {
            base.Update();

            // Batches the visibility changes from all layout passes in the frame into one
            // notification.
            if (activeItemsChanged)
            {
                OnVisibleItemsChanged.Invoke();
                activeItemsChanged = false;
            }            
        }

        public UIListViewItem GetVisibleItem(ListViewPath path)
        {
            return activeItems.GetValueOrDefault(path);
        }

        /// <summary>
        /// Checks active rows first, then parked ones; null means DataSource must provide the row.
        /// </summary>
        private UIListViewItem GetItem(ListViewPath path)
        {
            UIListViewItem result = activeItems.GetValueOrDefault(path);

            if (result != null)
            {
                return result;
            }

            return inactiveItems.GetValueOrDefault(path);
        }

        public UIListViewItem[] VisibleItems
        {
            get
            {
                return activeItems.Values.ToArray();
            }
        }

        public ListViewPath[] VisiblePaths
        {
            get
            {
                return activeItems.Keys.ToArray();
            }
        }

        /// <summary>
        /// Returns the header for a section, whether visible or parked, or null if neither set
        /// holds one.
        /// </summary>
        private Header GetHeader(int section)
        {
            return activeHeaders.GetValueOrDefault(section) ?? inactiveHeaders.GetValueOrDefault(section);
        }

        /// <summary>
        /// Linear search by Equals; ListViewPath.MinValue means the item is not tracked, for
        /// example after being pooled, and UIListViewItem.Select ignores such items.
        /// </summary>
        public ListViewPath GetPath(UIListViewItem item)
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

            return ListViewPath.MinValue;
        }

        /// <summary>
        /// Maps a content offset to the header or row containing it. In the ReloadData example, 10
        /// gives (0, -1) and 70 gives (0, 1). 105 gives (1, 0) because section 1's header span is
        /// empty. An offset above TopMargin gives MinValue, and 130 or more gives MaxValue. An
        /// empty list always gives MaxValue. The scan is linear in sections and rows.
        /// </summary>
        public ListViewPath GetPath(float offset)
        {
            if (sectionCount == 0)
            {
                return ListViewPath.MaxValue;
            }

            if (offset < sectionOffsets[0])
            {
                return ListViewPath.MinValue;
            }

            for (int section = 0; section < sectionCount; ++section)
            {
                if (offset >= sectionOffsets[section] && offset < GetSectionEndOffset(section))
                {
                    // A section without a header has a header span of zero length, so this test
                    // never matches for it.
                    if (offset < GetHeaderEndOffset(section))
                    {
                        return new ListViewPath(section, -1);
                    }

                    for (int row = 0; row < rowCounts[section]; ++row)
                    {
                        if (offset >= rowOffsets[section][row] && offset < GetRowEndOffset(section, row))
                        {
                            return new ListViewPath(section, row);
                        }
                    }
                }
            }

            return ListViewPath.MaxValue;
        }

        /// <summary>
        /// Asks DataSource to refresh the item at the path; header paths (row -1) are passed on the
        /// same way.
        /// </summary>
        public void UpdateItem(ListViewPath path)
        {
            DataSource.UpdateItem(this, path.section, path.row);
        }

        public void UpdateVisibleItems()
        {
            foreach (ListViewPath path in activeItems.Keys)
            {
                UpdateItem(path);
            }
        }

        /// <summary>
        /// In single-selection mode every other path is deselected and refreshed before this one is
        /// added; selecting an already selected path just refreshes it.
        /// </summary>
        public void SelectItem(ListViewPath path)
        {
            if (!AllowsMultipleSelection)
            {
                DeselectAllItems();
            }

            selectedItems.Add(path);
            UpdateItem(path);
        }

        public void DeselectItem(ListViewPath path)
        {
            selectedItems.Remove(path);
            UpdateItem(path);
        }

        public void DeselectAllItems()
        {
            // Iterates over a copy because DeselectItem removes entries from the set being walked.
            foreach(ListViewPath path in selectedItems.ToArray())
            {
                DeselectItem(path);
            }
        }

        public bool IsItemSelected(ListViewPath path)
        {
            return selectedItems.Contains(path);
        }

        public ListViewPath[] SelectedPaths
        {
            get
            {
                return selectedItems.ToArray();
            }
        }

        /// <summary>
        /// Scrolls so the header or row at path lands at a relative point of the viewport: 0 aligns
        /// its top with the top, 1 aligns its bottom with the bottom, and 0.5 centres it. Example:
        /// a row spanning 60 to 100 in a 200-high view with position 0.5 gives 60 - 0.5 * (200 -
        /// 40) = -20. The offset is passed on unclamped, and the path must exist in the cached
        /// arrays.
        /// </summary>
        public void ScrollToPath(ListViewPath path, float position = 0.5f, bool animated = false)
        {
            float offsetStart, offsetEnd;

            if (path.row == -1)
            {
                offsetStart = sectionOffsets[path.section];
                offsetEnd = GetHeaderEndOffset(path.section);
            }
            else
            {
                offsetStart = rowOffsets[path.section][path.row];
                offsetEnd = GetRowEndOffset(path.section, path.row);
            }

            float height = offsetEnd - offsetStart;
            float offsetY = offsetStart - position * (Height - height);

            if (animated)
            {
                SetContentOffsetYAnimated(offsetY);
            }
            else
            {
                ContentOffsetY = offsetY;
            }
        }

        /// <summary>
        /// Shows exactly the headers and rows overlapping [ContentOffsetY, ContentOffsetY +
        /// Height]. Views outside the window are released first, then paths are walked from the top
        /// path up to the one after the bottom path. The window tests use &lt; and &gt; on
        /// ListViewPath, so they need paths to order by section and then row, matching their order
        /// down the content.
        /// </summary>
        private void LayoutItems()
        {
            float offsetTop = ContentOffsetY;
            float offsetBottom = offsetTop + Height;

            ListViewPath pathTop = GetPath(offsetTop);
            ListViewPath pathBottom = GetPath(offsetBottom);

            HandleInactiveHeaders(pathTop, pathBottom);
            HandleInactiveItems(pathTop, pathBottom);

            ListViewPath path = pathTop;
            ListViewPath end = GetNextPath(pathBottom);

            while (path < end)
            {
                // The top edge lies above the first entry, so continue from the first path.
                if (path == ListViewPath.MinValue)
                {
                    path = GetNextPath(path);
                    continue;
                }

                if (path.row == -1)
                {
                    // Headers are reused from the visible or parked set; otherwise DataSource
                    // creates one and reports, through the out parameter, whether it may be
                    // destroyed when it scrolls away.
                    Header header = GetHeader(path.section);

                    if (header == null)
                    {
                        header = new Header();
                        header.View = DataSource.GetHeader(this, path.section, out header.AutoDestroy);
                        header.View.Parent = Content.transform;
                        header.View.Height = DataSource.GetHeaderHeight(this, path.section);
                        header.View.Position = new Vector2(0.0f, sectionOffsets[path.section]);
                    }

                    // Width is applied on every pass, so headers and rows follow a resized view.
                    header.View.Width = Width;

                    activeHeaders[path.section] = header;
                    inactiveHeaders.Remove(path.section);
                }
                else
                {
                    UIListViewItem item = GetItem(path);

                    if (item == null)
                    {
                        item = DataSource.GetItem(this, path.section, path.row);
                        item.Parent = Content.transform;
                        item.Height = DataSource.GetItemHeight(this, path.section, path.row);
                        item.Position = new Vector2(0.0f, rowOffsets[path.section][path.row]);
                    }

                    item.Width = Width;
                    // Keeps newly fetched rows in line with the current AllowsSelection setting.
                    item.Interactable = AllowsSelection;
                
                    if (!activeItems.ContainsKey(path))
                    {
                        activeItems[path] = item;
                        activeItemsChanged = true;
                    }

                    // A row returning from the parked set is refreshed, since it may show stale
                    // state such as its selection.
                    if (inactiveItems.Remove(path))
                    {
                        UpdateItem(path);
                    }
                }

                path = GetNextPath(path);
            }
        }

        /// <summary>
        /// Releases visible headers outside the inclusive window; they are destroyed or parked,
        /// never pooled. Sections are collected first because the dictionary cannot change while it
        /// is enumerated.
        /// </summary>
        private void HandleInactiveHeaders(ListViewPath pathTop, ListViewPath pathBottom)
        {
            List<int> sections = new List<int>();
            
            foreach (int section in activeHeaders.Keys)
            {
                ListViewPath path = new ListViewPath(section, -1);
                if (path < pathTop || path > pathBottom)
                {
                    sections.Add(section);
                }
            }

            foreach (int section in sections)
            {
                Header header = activeHeaders[section];
                activeHeaders.Remove(section);

                if(header.AutoDestroy)
                {
                    Destroy(header.View.gameObject);
                }
                else
                {
                    inactiveHeaders[section] = header;
                }
            }
        }

        /// <summary>
        /// Releases visible rows outside the inclusive path window: AutoDestroy rows are pooled or
        /// destroyed, and the others are parked in place.
        /// </summary>
        private void HandleInactiveItems(ListViewPath pathTop, ListViewPath pathBottom)
        {
            List<ListViewPath> paths = new List<ListViewPath>();

            foreach (ListViewPath path in activeItems.Keys)
            {
                if (path < pathTop || path > pathBottom)
                {
                    paths.Add(path);
                }
            }

            foreach (ListViewPath path in paths)
            {
                UIListViewItem item = activeItems[path];

                activeItems.Remove(path);
                activeItemsChanged = true;

                if (item.AutoDestroy)
                {
                    if (!RecycleItem(item))
                    {
                        Destroy(item.gameObject);
                    }
                }
                else
                {
                    inactiveItems[path] = item;
                }
            }
        }

        /// <summary>
        /// Returns false when the row has no RecycleId or its queue is full; callers then destroy
        /// it. Pooled rows are moved to InactivePosition.
        /// </summary>
        private bool RecycleItem(UIListViewItem item)
        {
            if (string.IsNullOrEmpty(item.RecycleId))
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
        /// Returns pooled rows first-in first-out, or null when nothing is queued under the id.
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
        /// Steps to the next path in display order. From a header it goes to row 0 when the section
        /// has rows. After the last row, or from an empty section, it goes to the next section's
        /// header, or to its row 0 when it has no header, skipping sections with neither. MaxValue
        /// stays MaxValue, and MinValue jumps to the first path.
        /// </summary>
        private ListViewPath GetNextPath(ListViewPath path)
        {
            if (path == ListViewPath.MaxValue)
            {
                return path;
            }

            if (path == ListViewPath.MinValue)
            {
                return GetFirstPath();
            }

            int section = path.section;
            int row = path.row;

            // For a header, row is -1, so a section with rows continues at row 0 and one without
            // rows falls through.
            if (row < rowCounts[section] - 1)
            {
                return new ListViewPath(section, row + 1);
            }

            for (int index = section + 1; index < sectionCount; ++index)
            {
                if (hasHeader[index])
                {
                    return new ListViewPath(index, -1);
                }

                if (rowCounts[index] > 0)
                {
                    return new ListViewPath(index, 0);
                }
            }

            return ListViewPath.MaxValue;
        }

        /// <summary>
        /// Returns the first header or row of the content, or MaxValue when no section has either.
        /// </summary>
        private ListViewPath GetFirstPath()
        {
            for (int index = 0; index < sectionCount; ++index)
            {
                if (hasHeader[index])
                {
                    return new ListViewPath(index, -1);
                }

                if (rowCounts[index] > 0)
                {
                    return new ListViewPath(index, 0);
                }
            }

            return ListViewPath.MaxValue;
        }

        /// <summary>
        /// The last section ends at contentHeight; any other section ends where the next one
        /// starts.
        /// </summary>
        private float GetSectionEndOffset(int section)
        {
            if (section == sectionCount - 1)
            {
                return contentHeight;
            }

            return sectionOffsets[section + 1];
        }

        /// <summary>
        /// A missing header ends where its section starts, giving zero length. A header with no
        /// rows ends at the section end; otherwise it ends at the first row.
        /// </summary>
        private float GetHeaderEndOffset(int section)
        {
            if (!hasHeader[section])
            {
                return sectionOffsets[section];
            }

            if (rowCounts[section] == 0)
            {
                return GetSectionEndOffset(section);
            }

            return rowOffsets[section][0];
        }

        private float GetRowEndOffset(int section, int row)
        {
            if (row == rowCounts[section] - 1)
            {
                return GetSectionEndOffset(section);
            }

            return rowOffsets[section][row + 1];
        }

        /// <summary>
        /// Hooked to OnValueChanged in Initialize, so scrolling re-runs layout.
        /// </summary>
        private void OnScroll(Vector2 value)
        {
            LayoutItems();
        }

        /// <summary>
        /// Carries the section and row of an item the user picked.
        /// </summary>
        public class ItemSelectedEvent : UnityEvent<int, int>
        {
        }

        /// <summary>
        /// A header view together with the AutoDestroy flag DataSource returned for it.
        /// </summary>
        private class Header
        {
            public UIRect View;
            public bool AutoDestroy;
        }
    }
}
