/*
 * Shows two side-by-side lists, trainer brands and the trainers of the chosen brand, under a title
 * bar whose close button cancels. Initialize builds the headers and lists and passes their
 * selection events to SelectTrainerBrandScreenController, which is attached in Awake and seeded
 * through CreateScreen. SetProgress and SetSelectedTrainerBrand let outside code show a waiting
 * indicator over the brands list and retitle the trainers header. UpdateNavigation rebuilds the
 * directional focus graph across the close button and both lists each time either list's visible
 * items change.
 */
using System.Linq;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using PeldaRia;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using UnityEngine;
using UnityEngine.Events;

namespace Sydenor.UI.Device.ClassicTrainers
{
    public class SelectTrainerBrandScreen : BaseScreen
    {
        #region Public properties

        public UIListView BrandsListView { get; private set; }

        public UIListView TrainersListView { get; private set; }

        public SelectTrainerBrandScreenController Controller { get; private set; }

        #endregion

        #region Private data

        private DevicesTitleView titleView;

        private UIView brandsListHeader;

        private UILabel brandsListHeaderLabel;

        private UIView trainersListHeader;

        private UILabel trainersListHeaderLabel;

        private UIWaitingIndicatorView waitingIndicator;

        private UINavigation navigation;

        /// <summary>
        /// Evaluated once per process: lists are 393 tall on mobile platforms and 543 elsewhere.
        /// </summary>
        private static readonly int listViewHeight = global::PeldaRia.Common.Platform.IsMobile ? 393 : 543;

        #endregion

        #region Public methods

        public static SelectTrainerBrandScreen CreateScreen(ClassicTrainerHelper trainerHelper)
        {
            var screen = UIScreen.CreateScreen<SelectTrainerBrandScreen>();

            // SetTrainer runs right after creation, so the controller receives the current brand,
            // name, resistance level and tire size before the screen is returned.
            screen.Controller.SetTrainer(trainerHelper);

            return screen;
        }
        #endregion

        #region Protected/internal methods

        protected override void Awake()
        {
            base.Awake();

            // Initialize registers Controller methods as list listeners, so the controller has to
            // exist by then; adding it here in Awake supplies it.
            Controller = AddComponent<SelectTrainerBrandScreenController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateBackgroundImage();

            CloseOnEscape = true;

            titleView = UIRect.Create<DevicesTitleView>(transform, "titleView");

            titleView.SetTitle(Backend.Translation.I18n.Settings.Get("classicTrainersSelectTrainer"));

            titleView.CloseButtonAction += () =>
            {
                // Closing from the title view is routed through the controller's CancelAction; the
                // null-conditional makes this a no-op when no CancelAction is set.
                Controller.CancelAction?.Invoke();
            };

            titleView.Controller.ShowRemoteControllersButton(false);

            brandsListHeader = UIRect.Create<UIView>(transform, "brandsListHeader");

            brandsListHeader.Size = new UnityEngine.Vector2(447, 73);
            brandsListHeader.BackgroundColor = Common.Consts.Colors.Black;
            brandsListHeader.CornerRadius = new Vector4(16, 0, 0, 0);

            brandsListHeaderLabel = Common.Factories.LabelFactory.Create(brandsListHeader.transform, 25, Common.Consts.FontTypeFace.Proportional);
            brandsListHeaderLabel.Color = Common.Consts.Colors.White;
            brandsListHeaderLabel.Text = Backend.Translation.I18n.Settings.Get("classicTrainersTrainerBrand");


            BrandsListView = UIRect.Create<UIListView>(transform, "BrandsListView");
            BrandsListView.Size = new UnityEngine.Vector2(447, listViewHeight);
            
            BrandsListView.CornerRadius = new Vector4(0, 0, 0, 16);
            BrandsListView.BackgroundColor = Common.Consts.Colors.White25;
            BrandsListView.DataSource = new BrandsListViewDataSource();
            BrandsListView.OnItemSelected.AddListener(Controller.BrandSelectionChanged);
            // Scrolling changes which rows are visible, so each list rebuilds the navigation graph
            // to cover only the rows that currently exist.
            BrandsListView.OnVisibleItemsChanged.AddListener(UpdateNavigation);
            BrandsListView.SetScrollbarThickness(6);

            ScrollViewFactory.SetStyle(BrandsListView);

            trainersListHeader = UIRect.Create<UIView>(transform, "trainersListHeader");

            trainersListHeader.Size = new UnityEngine.Vector2(447, 73);
            trainersListHeader.BackgroundColor = Common.Consts.Colors.Black;
            trainersListHeader.CornerRadius = new Vector4(0, 16, 0, 0);

            trainersListHeaderLabel = Common.Factories.LabelFactory.Create(trainersListHeader.transform, 25, Common.Consts.FontTypeFace.Proportional);
            trainersListHeaderLabel.name = nameof(trainersListHeaderLabel);
            trainersListHeaderLabel.Color = Common.Consts.Colors.White;
            trainersListHeaderLabel.Text = Backend.Translation.I18n.Settings.Get("classicTrainersTrainers");

            TrainersListView = UIRect.Create<UIListView>(transform, "TrainersListView");
            TrainersListView.Size = new UnityEngine.Vector2(447, listViewHeight);

            
            TrainersListView.CornerRadius = new Vector4(0, 0, 16, 0);
            TrainersListView.BackgroundColor = Common.Consts.Colors.White10;
            TrainersListView.DataSource = new TrainersListViewDataSource();
            TrainersListView.OnItemSelected.AddListener(Controller.TrainerSelectionChanged);
            TrainersListView.OnVisibleItemsChanged.AddListener(UpdateNavigation);
            TrainersListView.SetScrollbarThickness(6);

            ScrollViewFactory.SetStyle(TrainersListView);

            waitingIndicator = UIRect.Create<UIWaitingIndicatorView>("waitingIndicator");
            // The indicator is created without a parent transform and is tied to the brands list
            // through SetTarget.
            waitingIndicator.SetTarget(BrandsListView);

            navigation = AddComponent<UINavigation>();
            // Builds the first graph; if the lists have no visible items yet, only the close
            // button gets a node.
            UpdateNavigation();
        }

        public void SetProgress(bool show)
        {
            if (show)
                waitingIndicator.Show();
            else
                waitingIndicator.Hide();
        }

        public void SetSelectedTrainerBrand(string brandName)
        {
            // The localized format string receives the brand name as its only argument, so the
            // trainers header names the selected brand.
            trainersListHeaderLabel.Text = string.Format(Backend.Translation.I18n.Settings.Get("classicTrainersBrandNameTrainersFormat"), brandName);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            
            // Both headers are placed below the title view's height and each list below its
            // header, so any change in title height moves everything down together.
            brandsListHeader.Layout(0.5f, 0.0f, 1.0f, 0.0f, 0, titleView.GetHeight(), 0, 0);

            brandsListHeaderLabel.Size = brandsListHeader.Size;
            brandsListHeaderLabel.Layout(0.5f, 0.5f, 0.5f, 0.5f, 0, 0, 0, 0);

            BrandsListView.Layout(0.5f, 0.0f, 1.0f, 0.0f, 0, titleView.GetHeight() + brandsListHeader.Height, 0, 0);


            trainersListHeader.Layout(0.5f, 0.0f, 0.0f, 0.0f, 0, titleView.GetHeight(), 0, 0);

            trainersListHeaderLabel.Size = trainersListHeader.Size;
            trainersListHeaderLabel.Layout(0.5f, 0.5f, 0.5f, 0.5f, 0, 0, 0, 0);

            TrainersListView.Layout(0.5f, 0.0f, 0.0f, 0.0f, 0, titleView.GetHeight() + trainersListHeader.Height, 0, 0);
        }

        private void UpdateNavigation()
        {
            // While navigation is disabled, the previous graph is left untouched until a later
            // call finds it enabled.
            if (!navigation.enabled)
            {
                return;
            }


            // Clearing first means nodes from rows that are no longer visible do not linger.
            navigation.Clear();

            var backButtonNode = navigation.Add(titleView.CloseButton.ButtonComponent);

            var brandNodes = new System.Collections.Generic.List<Node>();
            foreach (var item in BrandsListView.VisibleItems)
            {
                var node = navigation.Add(item.SelectableComponent);

                brandNodes.Add(node);
            }
            
            var trainerNodes = new System.Collections.Generic.List<Node>();
            foreach (var item in TrainersListView.VisibleItems)
            {
                var node = navigation.Add(item.SelectableComponent);

                trainerNodes.Add(node);
            }

            var firstBrandNode = brandNodes.FirstOrDefault();
            var firstTrainerNode = trainerNodes.FirstOrDefault();
            // When the brands list has no visible rows, firstBrandNode is null, so the back button
            // gets no downward link.
            backButtonNode.Down(firstBrandNode);

            for (var i = 0; i < brandNodes.Count; ++i)
            {
                var navigationProvider = brandNodes[i];

                var up = i > 0 ? brandNodes[i - 1] : backButtonNode;
                var down = i < brandNodes.Count - 1 ? brandNodes[i + 1] : null;
                // Every brand row points right to the first trainer row, or to the close button
                // when the trainers list shows none. Example with three brands and two trainers:
                // brand 0 goes up to the close button, brand 2 has no down link, and all three go
                // right to trainer 0.
                var right = firstTrainerNode ?? backButtonNode;
                navigationProvider.Up(up).Down(down).Right(right);
            }
            
            
            for (var i = 0; i < trainerNodes.Count; ++i)
            {
                var navigationProvider = trainerNodes[i];

                var up = i > 0 ? trainerNodes[i - 1] : backButtonNode;
                var down = i < trainerNodes.Count - 1 ? trainerNodes[i + 1] : null;
                // Trainer rows go left to the first brand, which is null when no brands are
                // visible, and right to the close button, so focus wraps across the screen.
                var left = firstBrandNode;
                var right = backButtonNode;
                navigationProvider.Up(up).Down(down).Left(left).Right(right);
            }
            
            // Focus starts on the close button, and UpdateTopology is called only after all links
            // above are set.
            navigation.Default = backButtonNode;
            navigation.UpdateTopology();
        }
        #endregion
    }
}
