/*
 * Scanned-device list that creates its own controller, passes item selections to it, and takes its
 * rows from a ScannedDevicesDataSource built for one device source type. A waiting indicator sits
 * in an overlay that fills the empty list and shrinks to a 30-high strip once devices appear.
 */
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using Sydenor.Backend.Device;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;

namespace Sydenor.UI.Device
{
    public class ScanListView : UIListView
    {
        public UIRect scanProgressOverlay;
        public UIWaitingIndicatorView scanProgressIndicator;

        DeviceSourceType type;
        
        public ScanListViewController Controller { get; private set; }
        
        protected override void Awake()
        {
            base.Awake();
            
            Controller = AddComponent<ScanListViewController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            OnVisibleItemsChanged.AddListener(UpdateVisibleItems);
            OnItemSelected.AddListener(Controller.ItemSelected);
            
            // The overlay is shown from the start with no cancel action, and LayoutChildren
            // resizes it.
            scanProgressOverlay = UIRect.Create<UIRect>(transform);

            scanProgressIndicator = UIRect.Create<UIWaitingIndicatorView>(scanProgressOverlay.transform);
            scanProgressIndicator.BackgroundColor = Colors.Clear;
            scanProgressIndicator.SetTarget(scanProgressOverlay);
            scanProgressIndicator.Show(null);

            BackgroundColor = Colors.Design3.Background.Canvas;
        }
        
        protected override void OnDestroy()
        {
            OnVisibleItemsChanged.RemoveListener(UpdateVisibleItems);
            OnItemSelected.RemoveListener(Controller.ItemSelected);
        }
        
        /// <summary>
        /// Can be called only once; a second call throws because the data source is already set.
        /// </summary>
        public void SetSourceType(DeviceSourceType value)
        {
            type = value;
            if (DataSource != null)
                throw new System.InvalidOperationException("DeviceSourceType can be set just once");

            DataSource = new ScannedDevicesDataSource(type);
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            var dataSource = DataSource as ScannedDevicesDataSource;
            // Example: with no data, the overlay covers the whole list, centred; with 3 devices,
            // it becomes a strip 30 high across the list's width, laid out at (0.5, 1).
            if (dataSource?.Data.Count > 0)
            {
                scanProgressOverlay.Width = Width;
                scanProgressOverlay.Height = 30;
                scanProgressOverlay.Layout(0.5f, 1f, 0.5f, 1f);
            }
            else
            {
                scanProgressOverlay.Size = Size;
                scanProgressOverlay.Layout(0.5f, 0.5f, 0.5f, 0.5f);
            }

            // Makes the indicator lay itself out again against the resized overlay.
            scanProgressIndicator.NeedsLayoutChildren = true;

        }
    }
}
