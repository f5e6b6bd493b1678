/*
 * Feeds a list view one section with no header and one fixed-height row per rider in the public
 * Data list, reusing recycled row views when the list has any. Each row is filled from Data[row]
 * plus the leader uid and external flag captured at construction, so GetItem and UpdateItem render
 * a rider the same way. Row indexes go straight into Data, so Data must still hold every row the
 * list view asks for after it has read the count.
 */
using Sydenor.UI.Common.Consts;
namespace Sydenor.UI.Event.StartList
{
    using System.Collections.Generic;
    using global::PeldaRia.UI;
    using global::PeldaRia.UI.ListView;
    using Backend.Event.Model;
    using Backend.Training;

    public class RacersDataSource : IListViewDataSource
    {
        private const string RecycleId = "RacersView";
        private readonly string groupRideLeaderFirebaseUid;
        private readonly bool isExternal;

        public List<EventRider> Data = new List<EventRider>();
        
        public RacersDataSource(string groupRideLeaderFirebaseUid = null, bool isExternal = false)
        {
            this.groupRideLeaderFirebaseUid = groupRideLeaderFirebaseUid;
            this.isExternal = isExternal;
        }
        
        public UIRect GetHeader(UIListView listView, int section, out bool autoDestroy)
        {
            autoDestroy = true;
            return null;
        }

        public float GetHeaderHeight(UIListView listView, int section)
        {
            return 0;
        }

        public UIListViewItem GetItem(UIListView listView, int section, int row)
        {
            var rider = Data[row];
            
            // The recycle pool is keyed by RecycleId, and the cast only holds if nothing but
            // RacersListItemView is ever tagged with this id.
            var item = (RacersListItemView) listView.GetRecycledItem(RecycleId);

            if (item == null)
            {
                item = UIRect.Create<RacersListItemView>(listView.transform);
                // Tagging a fresh item with the id lets the list hand it back through
                // GetRecycledItem once it scrolls off.
                item.RecycleId = RecycleId;
            }
            // Rows are striped: even rows (0, 2, …) get Black25 and odd rows are clear. Recycled
            // items are recoloured each time because they may have been used for the other parity.
            item.BackgroundColor = row % 2 == 1 ? Colors.Clear : Colors.Black25;

            item.SetData(rider, groupRideLeaderFirebaseUid, isExternal);
            return item;
        }

        public int GetRowCount(UIListView listView, int section)
        {
            return Data.Count;
        }

        public int GetSectionCount(UIListView listView)
        {
            return 1;
        }

        public void UpdateItem(UIListView listView, int section, int row)
        {
            // Only a row currently on screen is refreshed. Off-screen rows get fresh data the next
            // time GetItem builds them.
            var item = listView.GetVisibleItem(new ListViewPath(section, row)) as RacersListItemView;
            if (item == null)
                return;
            var rider = Data[row];
            
            item.SetData(rider, groupRideLeaderFirebaseUid, isExternal);
        }

        public float GetItemHeight(UIListView listView, int section, int row)
        {
            // Every row is 80 high, whatever the rider data holds.
            return 80;
        }
    }
}
