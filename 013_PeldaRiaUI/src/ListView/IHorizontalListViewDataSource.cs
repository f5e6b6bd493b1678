/*
 * Supplies a horizontal list with its item count, its items and the width of each item by index,
 * plus a row index.
 */
namespace PeldaRia.UI.ListView
{
    public interface IHorizontalListViewDataSource
    {
        int GetItemCount(UIHorizontalListView listView);
        UIListViewItem GetItem(UIHorizontalListView listView, int index);
        float GetItemWidth(UIHorizontalListView listView, int index);

        int RowIndex { set; get; }
    }
}
