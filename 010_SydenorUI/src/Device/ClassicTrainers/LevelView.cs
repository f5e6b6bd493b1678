/*
 * Lists resistance levels in a single-section list where each row shows a level name and, at the
 * right, either a localized select button or a selected label. LevelsListViewDataSource builds
 * rows from its Data strings and reuses a recycled LevelView when one is available. It applies the
 * alternating background first and then calls SetLevel with the row's selection state. Pressing
 * the select button is forwarded as a click on the row itself, so it follows the same selection
 * path as tapping the row.
 */
using PeldaRia.UI.ListView;
using PeldaRia;

namespace Sydenor.UI.Device.ClassicTrainers
{
    public class LevelView : UIListViewItem
    {
        public const int ViewHeight = 45;

        public global::PeldaRia.UI.UILabel LevelNameLabel;

        private global::PeldaRia.UI.UIButton selectButton;
        private global::PeldaRia.UI.UILabel selectedLabel;

        #region Protected/internal methods

        protected override void Initialize()
        {
            base.Initialize();

            LevelNameLabel = Common.Factories.LabelFactory.Create(transform, 19, Common.Consts.Fonts.WorkSansBold);
            LevelNameLabel.Color = Common.Consts.Colors.White;

            selectButton = Common.Factories.ButtonFactory.CreateGreen(
                transform,
                Backend.Translation.I18n.General.Get("selectButton").ToUpper(),
                null,
                Common.Factories.ButtonSize.Small,
                Common.Factories.ButtonStyle.Plain);

            // The button starts at 73 wide, and its bounds of 73 and 150 are set before
            // SetPreferredWidth is called, so they are in place when it runs.
            selectButton.Width = 73;
            selectButton.MinWidth = 73;
            selectButton.MaxWidth = 150;
            selectButton.SetPreferredWidth();

            selectButton.OnClick.AddListener(() =>
            {
                // Forwards the button press to the row's own click handling with no pointer event
                // data, so selecting through the button and tapping the row behave alike.
                OnPointerClick(null);
            });

            selectedLabel = Common.Factories.LabelFactory.Create(transform, 12, Common.Consts.FontTypeFace.Proportional);
            selectedLabel.Color = Common.Consts.Colors.White;
            selectedLabel.Text = Backend.Translation.I18n.General.Get("selectedLabel").ToUpper();
            selectedLabel.TrimSize();
            selectedLabel.Active = false;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            LevelNameLabel.Layout(0.0f, 0.5f, 0.0f, 0.5f, 22);

            selectButton.Layout(1, 0.5f, 1, 0.5f, 0, 0, 22, 0);

            // The button and the selected label share the same anchor and offset; SetLevel keeps
            // exactly one of them active, so they never show together.
            selectedLabel.Layout(1, 0.5f, 1, 0.5f, 0, 0, 22, 0);
        }
        #endregion

        #region Public methods

        public void SetLevel(string level, bool selected)
        {
            LevelNameLabel.Text = level;
            LevelNameLabel.TrimSize();

            selectedLabel.Active = selected;
            selectButton.Active = !selected;
            // Only the selected case sets a background here; the unselected colour comes from
            // GetItem, which assigns it before calling SetLevel so that Blue is not overwritten.
            if (selected)
            {
                BackgroundColor = Common.Consts.Colors.Blue;
            }

            NeedsLayoutChildren = true;
        }
        #endregion
    }

    public class LevelsListViewDataSource : IListViewDataSource
    {
        #region Public properties

        public System.Collections.Generic.List<string> Data = new System.Collections.Generic.List<string>();
        #endregion

        #region Private data

        private const string RecycleId = "LevelView";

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
            var level = Data[row];

            var item = (LevelView)listView.GetRecycledItem(RecycleId);
            if (item == null)
            {
                item = global::PeldaRia.UI.UIRect.Create<LevelView>(listView.transform);
                item.RecycleId = RecycleId;
            }

            // This must stay before SetLevel: the alternating fill (Black25 for row 0, Clear for
            // row 1) is assigned first, and SetLevel then replaces it with Blue when the row is
            // selected.
            item.BackgroundColor = row % 2 == 1 ? Common.Consts.Colors.Clear : Common.Consts.Colors.Black25; ;

            item.SetLevel(level, listView.IsItemSelected(new ListViewPath(section, row)));

            return item;
        }

        public float GetItemHeight(UIListView listView, int section, int row)
        {
            return LevelView.ViewHeight;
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
