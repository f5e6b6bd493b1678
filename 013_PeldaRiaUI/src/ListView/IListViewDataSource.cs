/*
 * Supplies a sectioned list with its section and row counts, its items and their heights, and one
 * header per section with its height. It also lets the list request an update of an item.
 * GetHeader returns an autoDestroy flag along with the header.
 */
namespace PeldaRia.UI.ListView
{
    public interface IListViewDataSource
    {
        int GetSectionCount(UIListView listView);
        int GetRowCount(UIListView listView, int section);
        UIListViewItem GetItem(UIListView listView, int section, int row);
        void UpdateItem(UIListView listView, int section, int row);
        float GetItemHeight(UIListView listView, int section, int row);
        UIRect GetHeader(UIListView listView, int section, out bool autoDestroy);
        float GetHeaderHeight(UIListView listView, int section);
    }
}
