/*
 * Tests the vertical and horizontal list views through two fake data sources. Rows serves sections
 * of equal-height rows and reuses items through the list's recycle pool under the id "row". It
 * also counts the items it had to create and logs every UpdateItem call. Tiles serves 20 tiles,
 * each 100 wide, that the list keeps instead of destroying. CreateList builds a list 300 wide at
 * the origin, reloads it and runs one frame, so the visible items exist before the checks on
 * scrolling, offsets and selection begin.
 */
using System.Collections.Generic;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Sydenor.Tests.UI
{
    [Collection("EngineLoop")]
    public class ListViewTests
    {
        private sealed class Rows : IListViewDataSource
        {
            /// <summary>
            /// These are public and mutable so each test can shape the content: one entry per
            /// section for row counts and header heights, and one row height for all rows.
            /// </summary>
            public int[] RowCounts = { 20 };
            public float[] HeaderHeights = { 0f };
            public float RowHeight = 50f;
            public int Created;
            public readonly List<ListViewPath> Updated = new List<ListViewPath>();

            public int GetSectionCount(UIListView listView) => RowCounts.Length;

            public int GetRowCount(UIListView listView, int section) => RowCounts[section];

            public float GetItemHeight(UIListView listView, int section, int row) => RowHeight;

            public float GetHeaderHeight(UIListView listView, int section) => HeaderHeights[section];

            public UIRect GetHeader(UIListView listView, int section, out bool autoDestroy)
            {
                autoDestroy = true;
                return UIRect.Create<UIRect>();
            }

            public UIListViewItem GetItem(UIListView listView, int section, int row)
            {
                // The pool is asked first. Only when it gives null is a new item made, tagged
                // "row" so it can be recycled later, and counted in Created.
                var item = listView.GetRecycledItem("row");
                if (item == null)
                {
                    item = UIRect.Create<UIListViewItem>();
                    item.RecycleId = "row";
                    Created++;
                }
                return item;
            }

            /// <summary>
            /// Records each redraw in call order, which the selection test compares against.
            /// </summary>
            public void UpdateItem(UIListView listView, int section, int row) => Updated.Add(new ListViewPath(section, row));
        }

        private sealed class Tiles : IHorizontalListViewDataSource
        {
            public int RowIndex { get; set; }

            public int GetItemCount(UIHorizontalListView listView) => 20;

            public float GetItemWidth(UIHorizontalListView listView, int index) => 100f;

            public UIListViewItem GetItem(UIHorizontalListView listView, int index)
            {
                var item = UIRect.Create<UIListViewItem>();
                // Not auto-destroyed, so the horizontal test can expect the same instance back
                // after the tile scrolls out and in.
                item.AutoDestroy = false;
                return item;
            }
        }

        private static UIListView CreateList(UIScene scene, Rows rows, float height = 200f, float topMargin = 0f)
        {
            var list = UIRect.Create<UIListView>(scene.Root);
            list.Size = new Vector2(300f, height);
            list.Position = Vector2.zero;
            list.TopMargin = topMargin;
            list.DataSource = rows;
            list.ReloadData();
            UIScene.Frame();
            return list;
        }

        private static ListViewPath[] Paths(int section, int first, int last)
        {
            var paths = new List<ListViewPath>();
            for (int row = first; row <= last; row++)
                paths.Add(new ListViewPath(section, row));
            return paths.ToArray();
        }

        [Fact]
        public void OnlyTheRowsInTheViewportExistAndScrolledOutRowsAreReused()
        {
            using var scene = new UIScene();
            var rows = new Rows();
            var list = CreateList(scene, rows);

            // With a viewport 200 high and rows 50 high, rows 0 to 4 are visible: row 4 starts
            // exactly at the bottom edge, 200, and still counts.
            Assert.Equal(Paths(0, 0, 4), list.VisiblePaths);
            Assert.Equal(5, rows.Created);

            list.ContentOffsetY = 300f;
            UIScene.Frame();

            Assert.Equal(300f, list.ContentOffsetY, 2);
            // At offset 300 the first row is 300 / 50 = 6 and the last is (300 + 200) / 50 = 10.
            Assert.Equal(Paths(0, 6, 10), list.VisiblePaths);
            // The five rows that left were recycled for the five that came in.
            Assert.Equal(5, rows.Created);
            Assert.Equal(5, list.VisibleItems.Length);
        }

        [Fact]
        public void AKeptItemScrolledSidewaysOutAndBackReturnsToItsSlot()
        {
            using var scene = new UIScene();
            var list = UIRect.Create<UIHorizontalListView>(scene.Root);
            list.Size = new Vector2(300f, 100f);
            list.Position = Vector2.zero;
            list.DataSource = new Tiles();
            list.ReloadData();
            UIScene.Frame();
            var second = list.GetVisibleItem(1);

            // Offset 1000 shows x 1000 to 1300, which is tiles 10 to 13, so tile 1 leaves the
            // view.
            list.ContentOffsetX = 1000f;
            UIScene.Frame();
            Assert.Null(list.GetVisibleItem(1));
            list.ContentOffsetX = 0f;
            UIScene.Frame();

            Assert.Same(second, list.GetVisibleItem(1));
            // Back at offset 0, the same kept instance sits at index 1 × width 100.
            Assert.Equal(new Vector2(100f, 0f), second.Position);
        }

        [Theory]
        [InlineData(5f, int.MinValue, int.MinValue)] // in the top margin
        [InlineData(15f, 0, -1)]                     // first section's header
        [InlineData(45f, 0, 0)]
        [InlineData(65f, 0, 1)]
        [InlineData(100f, 1, -1)]                    // a section with a header and no rows
        [InlineData(120f, 2, 0)]                     // a section with rows and no header
        [InlineData(150f, int.MaxValue, int.MaxValue)] // past the content
        public void AnOffsetFallsInAHeaderARowOrOutsideTheContent(float offset, int section, int row)
        {
            using var scene = new UIScene();
            // Layout after the top margin of 10: section 0's header spans 10–30 and its rows span
            // 30–60 and 60–90. Section 1 has only its header, at 90–110, and section 2 has no
            // header and one row, at 110–140. Offsets before the content give int.MinValue,
            // offsets after it give int.MaxValue, and a header gives row −1.
            var rows = new Rows { RowCounts = new[] { 2, 0, 1 }, HeaderHeights = new[] { 20f, 20f, 0f }, RowHeight = 30f };
            var list = CreateList(scene, rows, height: 400f, topMargin: 10f);

            Assert.Equal(new ListViewPath(section, row), list.GetPath(offset));
        }

        [Fact]
        public void SingleSelectionKeepsOnlyTheLastRowAndRedrawsBoth()
        {
            using var scene = new UIScene();
            var rows = new Rows();
            var list = CreateList(scene, rows);
            // Drops the updates from the initial load, so only those caused by selecting remain.
            rows.Updated.Clear();

            list.SelectItem(new ListViewPath(0, 1));
            list.SelectItem(new ListViewPath(0, 3));

            Assert.Equal(new[] { new ListViewPath(0, 3) }, list.SelectedPaths);
            // Selecting row 1 redraws it; selecting row 3 redraws row 1 again to deselect it, and
            // then redraws row 3.
            Assert.Equal(new[] { new ListViewPath(0, 1), new ListViewPath(0, 1), new ListViewPath(0, 3) }, rows.Updated);
        }

        [Fact]
        public void MultipleSelectionTurnsSelectionOnAndTurningItOffClearsEveryRow()
        {
            using var scene = new UIScene();
            var list = CreateList(scene, new Rows());
            list.AllowsSelection = false;

            list.AllowsMultipleSelection = true;
            // Turning multiple selection on also switches plain selection back on.
            Assert.True(list.AllowsSelection);
            list.SelectItem(new ListViewPath(0, 1));
            list.SelectItem(new ListViewPath(0, 3));
            Assert.Equal(2, list.SelectedPaths.Length);

            list.AllowsMultipleSelection = false;
            Assert.Empty(list.SelectedPaths);
        }

        [Fact]
        public void ClickingARowSelectsItOnlyWhileSelectionIsAllowed()
        {
            using var scene = new UIScene();
            var list = CreateList(scene, new Rows());
            var selected = new List<(int, int)>();
            list.OnItemSelected.AddListener((section, row) => selected.Add((section, row)));
            var third = list.GetVisibleItem(new ListViewPath(0, 2));

            // A click on a visible item selects its row and raises OnItemSelected with its section
            // and row.
            third.OnPointerClick(new PointerEventData(null));
            Assert.Equal(new[] { (0, 2) }, selected);
            Assert.True(list.IsItemSelected(new ListViewPath(0, 2)));

            list.AllowsSelection = false;
            // Disabling selection clears the selected rows and makes items non-interactable, so a
            // later click raises no event.
            Assert.Empty(list.SelectedPaths);
            Assert.False(third.Interactable);
            third.OnPointerClick(new PointerEventData(null));
            Assert.Single(selected);
        }
    }
}
