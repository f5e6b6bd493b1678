/*
 * Shows trainer features as a single-section list, each row naming a feature and its currently
 * selected value next to a right arrow. FeaturesListViewDataSource turns its Data list of
 * TrainerFeature objects into rows, reusing a recycled FeatureView under one shared RecycleId when
 * the list offers one. It fills the view with SetFeatureData and then colours it by selection and
 * row parity. The view exposes the TrainerFeature it last displayed through Feature.
 */
using PeldaRia.UI.ListView;
using PeldaRia;

namespace Sydenor.UI.Device.ClassicTrainers
{
    public class FeatureView : UIListViewItem
    {
        public const int ViewHeight = 45;

        /// <summary>
        /// Holds the feature last passed to SetFeatureData; on a recycled view it switches to the
        /// new row's feature each time GetItem fills it.
        /// </summary>
        public TrainerFeature Feature { get; private set; }

        private global::PeldaRia.UI.UILabel featureNameLabel;

        private global::PeldaRia.UI.UILabel featureSelectedValueLabel;

        private global::PeldaRia.UI.UIImage arrow;

        #region Protected/internal methods

        protected override void Initialize()
        {
            base.Initialize();

            featureNameLabel = Common.Factories.LabelFactory.Create(transform, 19, Common.Consts.Fonts.WorkSansBold);
            featureNameLabel.Color = Common.Consts.Colors.White;

            featureSelectedValueLabel = Common.Factories.LabelFactory.Create(transform, 19, Common.Consts.Fonts.WorkSansBold);
            featureSelectedValueLabel.Color = Common.Consts.Colors.White;

            arrow = global::PeldaRia.UI.UIRect.Create<global::PeldaRia.UI.UIImage>(transform);
            arrow.Sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Images/Icons/arrow-right");
            arrow.Size = new UnityEngine.Vector2(11, 22);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            featureNameLabel.Layout(0.0f, 0.5f, 0.0f, 0.5f, 22);
            // The value label uses an offset of 53 where the arrow uses 22 on the same right-hand
            // anchor, which keeps the two apart.
            featureSelectedValueLabel.Layout(1.0f, 0.5f, 1.0f, 0.5f, 0, 0, 53, 0);
            arrow.Layout(1, 0.5f, 1, 0.5f, 0, 0, 22, 0);
        }
        #endregion

        #region Public methods

        public void SetFeatureData(TrainerFeature feature)
        {
            Feature = feature;

            featureNameLabel.Text = feature.FeatureName;
            featureSelectedValueLabel.Text = feature.SelectedValue;

            // Both labels are trimmed after their text is set, and layout is flagged so the new
            // sizes are placed on the next layout pass.
            featureNameLabel.TrimSize();
            featureSelectedValueLabel.TrimSize();

            NeedsLayoutChildren = true;
        }
        #endregion
    }

    public class FeaturesListViewDataSource : IListViewDataSource
    {
        #region Public properties

        public System.Collections.Generic.List<TrainerFeature> Data = new System.Collections.Generic.List<TrainerFeature>();

        #endregion

        #region Private data

        private const string RecycleId = "FeatureView";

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
            // Data is indexed by row only; the section argument is ignored because GetSectionCount
            // reports a single section.
            var feature = Data[row];

            var item = (FeatureView)listView.GetRecycledItem(RecycleId);
            if (item == null)
            {
                item = global::PeldaRia.UI.UIRect.Create<FeatureView>(listView.transform);
                item.RecycleId = RecycleId;
            }

            item.name = RecycleId + row.ToString();

            item.SetFeatureData(feature);

            if (listView.IsItemSelected(new ListViewPath(section, row)))
            {
                item.BackgroundColor = Common.Consts.Colors.Blue;
            }
            else
            {
                // Odd rows are Clear and even rows Black25, so row 3 is Clear and row 4 Black25; a
                // selected row gets Blue instead.
                item.BackgroundColor = row % 2 == 1 ? Common.Consts.Colors.Clear : Common.Consts.Colors.Black25;
            }

            return item;
        }

        public float GetItemHeight(UIListView listView, int section, int row)
        {
            return FeatureView.ViewHeight;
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
