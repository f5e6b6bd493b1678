/*
 * Exposes the list items that are currently visible.
 */
namespace PeldaRia.UI.ListView
{
    public interface IListView
    {
        UIListViewItem[] VisibleItems { get; }
    }
}
