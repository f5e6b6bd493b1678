/*
 * Feeds the scan list one section of DeviceInfo rows that the controller edits directly. GetItem
 * reuses or creates a row and sets its source-type icon and interface badge. UpdateItem fills
 * name, manufacturer, signal strength and selection on visible rows.
 */
using System.Collections.Generic;
using Sydenor.Backend.Device;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using Caliburn.Micro;

namespace Sydenor.UI.Device
{
    public class ScannedDevicesDataSource : IListViewDataSource
    {
        private const string RecycleId = nameof(ScannedDeviceItemView);

        private readonly DeviceSourceType type;
        private readonly IDeviceAdapter mainDeviceAdapter;

        /// <summary>
        /// Row index equals list index; the controller adds, replaces and removes entries, then
        /// reloads the view.
        /// </summary>
        public readonly IList<DeviceInfo> Data = new List<DeviceInfo>();

        public ScannedDevicesDataSource(DeviceSourceType type)
        {
            this.type = type;
            // Used only to read signal strength by address in UpdateItem.
            this.mainDeviceAdapter = IoC.Get<MainDeviceAdapter>();
        }

        #region IListViewDataSource

        public int GetSectionCount(UIListView listView)
        {
            return 1;
        }

        public int GetRowCount(UIListView listView, int section)
        {
            return Data.Count;
        }

        public UIListViewItem GetItem(UIListView listView, int section, int row)
        {
            var info = Data[row];

            // Reuses a recycled row when the list has one, else creates one under the list and
            // tags it so it can be recycled later.
            var item = (ScannedDeviceItemView)listView.GetRecycledItem(RecycleId);
            if (item == null)
            {
                item = UIRect.Create<ScannedDeviceItemView>(listView.transform, null);
                item.RecycleId = RecycleId;
            }

            // Name, manufacturer and signal are set later by UpdateItem.
            item.name = $"{nameof(ScannedDeviceItemView)}[{row}]";
            item.SetInterface(info);
            item.SetSourceType(type);

            return item;
        }

        public void UpdateItem(UIListView listView, int section, int row)
        {
            // Rows that are not visible are skipped.
            var item = listView.GetVisibleItem(new ListViewPath(section, row)) as ScannedDeviceItemView;
            if (item == null)
                return;

            var info = Data[row];
            item.SetName(info.Name);
            item.SetManufacturer(info.Manufacturer);
            item.SetSignalStrength(mainDeviceAdapter.SignalStrength(info.Address));
            item.SetSelected(listView.IsItemSelected(new ListViewPath(section, row)));
        }

        public float GetItemHeight(UIListView listView, int section, int row)
        {
            // Fixed row height; no header is returned, with a height of 0.
            return 152;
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

        #endregion
    }
}
