/*
 * Displays one trainer brand per row of a single-section list. BrandsListViewDataSource maps its
 * Data strings to rows, takes a recycled BrandView when the list offers one or creates a new one,
 * then fills it through SetBrandName and colours it. Each row is a name label with a right arrow
 * image, and the row is laid out again whenever its text changes. Selected rows are blue and the
 * others alternate between two fills.
 */
using PeldaRia.UI.ListView;
using PeldaRia;
using UnityEngine;

namespace Sydenor.UI.Device.ClassicTrainers
{
    public class BrandView : UIListViewItem
    {
        /// <summary>
        /// Fixed row height in layout units; GetItemHeight returns it for every row, so rows do not
        /// size to their content.
        /// </summary>
        public const int ViewHeight = 45;

        public global::PeldaRia.UI.UILabel BrandNameLabel;

        private global::PeldaRia.UI.UIImage arrow;

        #region Protected/internal methods

        protected override void Initialize()
        {
            base.Initialize();

            BrandNameLabel = Common.Factories.LabelFactory.Create(transform, 19, Common.Consts.Fonts.WorkSansBold);
            BrandNameLabel.Color = Common.Consts.Colors.White;

            arrow = global::PeldaRia.UI.UIRect.Create<global::PeldaRia.UI.UIImage>(transform);
            arrow.Sprite = Resources.Load<Sprite>("Images/Design3/arrow-right");
            arrow.Size = new Vector2(11, 22);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            BrandNameLabel.Layout(0.0f, 0.5f, 0.0f, 0.5f, 22);

            arrow.Layout(1, 0.5f, 1, 0.5f, 0, 0, 22, 0);
        }
        #endregion

        #region Public methods

        public void SetBrandName(string brandName)
        {
            BrandNameLabel.Text = brandName;
            // TrimSize fits the label to the new text, and the flag below makes LayoutChildren run
            // again so the label is placed at its new size.
            BrandNameLabel.TrimSize();

            NeedsLayoutChildren = true;
        }
        #endregion
    }

    public class BrandsListViewDataSource : IListViewDataSource
    {
        #region Public properties

        public System.Collections.Generic.List<string> Data = new System.Collections.Generic.List<string>();
        #endregion

        #region Private data

        private const string RecycleId = "BrandView";

        #endregion

        #region Public methods

        public global::PeldaRia.UI.UIRect GetHeader(UIListView listView, int section, out bool autoDestroy)
        {
            autoDestroy = true;

            return null;
        }

        public float GetHeaderHeight(UIListView listView, int section)
        {
            return 0.0f;
        }

        public UIListViewItem GetItem(UIListView listView, int section, int row)
        {
            var brand = Data[row];

            // Views are shared under one RecycleId, so a recycled view may still hold another
            // row's text and colour; both are set again below on every call.
            var item = (BrandView)listView.GetRecycledItem(RecycleId);
            if (item == null)
            {
                item = global::PeldaRia.UI.UIRect.Create<BrandView>(listView.transform);
                item.RecycleId = RecycleId;
            }

            item.SetBrandName(brand);

            item.name = RecycleId + row.ToString();

            if (listView.IsItemSelected(new ListViewPath(section, row)))
            {
                item.BackgroundColor = Common.Consts.Colors.Blue;
            }
            else
            {
                // Unselected rows alternate by index: row 0 gets Black25, row 1 Clear, row 2
                // Black25, and so on.
                item.BackgroundColor = row % 2 == 1 ? Common.Consts.Colors.Clear : Common.Consts.Colors.Black25; ;
            }

            return item;
        }

        public float GetItemHeight(UIListView listView, int section, int row)
        {
            return BrandView.ViewHeight;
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
        }
        #endregion
    }
}
