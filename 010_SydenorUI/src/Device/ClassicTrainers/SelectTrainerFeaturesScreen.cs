/*
 * Builds a two-column screen for setting up a classic trainer: one list holds features and the
 * other holds levels, each under a black header, with back and continue buttons and a waiting
 * indicator over the features list. A SelectTrainerFeaturesScreenController is added in Awake and
 * receives list selections and button clicks. Public methods such as SetProgress,
 * SetSelectedFeature, SetSelectedTrainerName and FeaturesSelected let other code update the view.
 * A keyboard and controller focus graph over the buttons and visible list rows is rebuilt whenever
 * those rows change.
 */
using System.Linq;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using UnityEngine;
using UnityEngine.Events;

namespace Sydenor.UI.Device.ClassicTrainers
{
    public class SelectTrainerFeaturesScreen : BaseScreen
    {
        /// <summary>
        /// List height depends on the platform: 393 on mobile and 543 elsewhere. Both lists share
        /// it.
        /// </summary>
        private static readonly int listViewHeight = Platform.IsMobile ? 393 : 543;
        
        private DevicesTitleView titleView;
        private UIView featuresListHeader;
        private UILabel featuresListHeaderLabel;
        private UIView levelsListHeader;
        private UILabel levelsListHeaderLabel;
        private UIButton backButton;
        private UIButton continueButton;
        private UIWaitingIndicatorView waitingIndicator;
        private UINavigation navigation;

        public SelectTrainerFeaturesScreenController Controller { get; private set; }
        public UIListView FeaturesListView { get; private set; }
        public UIListView LevelsListView { get; private set; }

        /// <summary>
        /// Factory for the screen. It relies on Controller already being set once the screen
        /// exists, so the helper can be handed to the controller at once.
        /// </summary>
        public static SelectTrainerFeaturesScreen CreateScreen(ClassicTrainerHelper trainerHelper)
        {
            SelectTrainerFeaturesScreen screen = UIScreen.CreateScreen<SelectTrainerFeaturesScreen>();
            screen.Controller.SetTrainer(trainerHelper);
            return screen;
        }
        
        protected override void Awake()
        {
            base.Awake();
            
            // Created in Awake so the Controller property is set as soon as the screen exists.
            Controller = AddComponent<SelectTrainerFeaturesScreenController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateBackgroundImage();
            
            CloseOnEscape = true;
            
            titleView = UIRect.Create<DevicesTitleView>(transform, "titleView");
            titleView.CloseButtonAction = Close;
            
            titleView.Controller.ShowRemoteControllersButton(false);

            featuresListHeader = UIRect.Create<UIView>(transform, "featuresListHeader");
            featuresListHeader.Size = new Vector2(447, 73);
            featuresListHeader.BackgroundColor = Colors.Black;
            // Each of the four header and list pieces rounds a different single corner, with
            // radius 16.
            featuresListHeader.CornerRadius = new Vector4(16, 0, 0, 0);
            
            featuresListHeaderLabel = LabelFactory.Create(featuresListHeader.transform, 25, FontTypeFace.Proportional);
            featuresListHeaderLabel.name = "featuresListHeaderLabel";
            featuresListHeaderLabel.Color = Colors.White;
            featuresListHeaderLabel.Text = I18n.Settings.Get("classicTrainersSetupTrainer");
            
            FeaturesListView = UIRect.Create<UIListView>(transform, "FeaturesListView");
            FeaturesListView.Size = new Vector2(447, listViewHeight);
            FeaturesListView.CornerRadius = new Vector4(0, 0, 0, 16);
            FeaturesListView.BackgroundColor = Colors.White25;
            FeaturesListView.DataSource = new FeaturesListViewDataSource();
            FeaturesListView.OnItemSelected.AddListener(Controller.FeatureSelectionChanged);
            // Both lists rebuild the focus graph whenever their visible rows change, since the
            // graph links only the selectables of visible rows.
            FeaturesListView.OnVisibleItemsChanged.AddListener(UpdateNavigation);
            FeaturesListView.SetScrollbarThickness(6);
            ScrollViewFactory.SetStyle(FeaturesListView);
            
            levelsListHeader = UIRect.Create<UIView>(transform, "levelsListHeader");
            levelsListHeader.Size = new Vector2(447, 73);
            levelsListHeader.BackgroundColor = Colors.Black;
            levelsListHeader.CornerRadius = new Vector4(0, 16, 0, 0);
            
            levelsListHeaderLabel = LabelFactory.Create(levelsListHeader.transform, 25, FontTypeFace.Proportional);
            levelsListHeaderLabel.name = "levelsListHeaderLabel";
            levelsListHeaderLabel.Color = Colors.White;
            levelsListHeaderLabel.Text = I18n.Settings.Get("classicTrainersResistanceLevel");
            
            LevelsListView = UIRect.Create<UIListView>(transform, "LevelsListView");
            LevelsListView.Size = new Vector2(447, listViewHeight);
            LevelsListView.CornerRadius = new Vector4(0, 0, 16, 0);
            LevelsListView.BackgroundColor = Colors.White25;
            LevelsListView.DataSource = new LevelsListViewDataSource();
            LevelsListView.OnItemSelected.AddListener(Controller.FeatureValueSelectionChanged);
            LevelsListView.OnVisibleItemsChanged.AddListener(UpdateNavigation);
            LevelsListView.SetScrollbarThickness(6);
            ScrollViewFactory.SetStyle(LevelsListView);

            // Both buttons are children of FeaturesListView, so they are placed and moved along
            // with that list.
            backButton = ButtonFactory.CreateOrange(FeaturesListView.transform,
                    I18n.General.Get("backButton").ToUpper(), size: ButtonSize.Plain, style: ButtonStyle.Plain);
            backButton.name = "backButton";
            backButton.OnClick.AddListener(Controller.NavigateBack);

            continueButton = ButtonFactory.CreateGreen(FeaturesListView.transform,
                    I18n.General.Get("continueButton").ToUpper(), size: ButtonSize.Plain, style: ButtonStyle.Plain);
            continueButton.name = "continueButton";
            continueButton.OnClick.AddListener(Controller.Continue);
            // Continue stays disabled until FeaturesSelected is called.
            continueButton.Interactable = false;

            waitingIndicator = UIRect.Create<UIWaitingIndicatorView>("waitingIndicator");
            waitingIndicator.SetTarget(FeaturesListView);

            navigation = AddComponent<UINavigation>();
            // Builds the first focus graph; later rebuilds come from the OnVisibleItemsChanged
            // listeners.
            UpdateNavigation();
        }

        public void SetProgress(bool show)
        {
            if (show)
            {
                waitingIndicator.Show();
            }
            else
            {
                waitingIndicator.Hide();
            }
        }
        
        /// <summary>
        /// Replaces the levels header text, which starts as the resistance level title, with the
        /// chosen feature's name.
        /// </summary>
        public void SetSelectedFeature(string featureName)
        {
            levelsListHeaderLabel.Text = featureName;
        }

        public void SetSelectedTrainerName(string trainerName)
        {
            titleView.SetTitle(trainerName);
        }
        
        public void FeaturesSelected()
        {
            continueButton.Interactable = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            // Headers sit just below the title view. Each list starts below the title view plus
            // its own header, so a title height H puts the lists at H + 73.
            featuresListHeader.Layout(0.5f, 0, 1, 0, 0, titleView.GetHeight(), 0, 0);
            featuresListHeaderLabel.Size = featuresListHeader.Size;
            featuresListHeaderLabel.Layout(0.5f, 0.5f, 0.5f, 0.5f);

            FeaturesListView.Layout(0.5f, 0, 1, 0, 0,
                    titleView.GetHeight() + featuresListHeader.Height, 0, 0);
            
            levelsListHeader.Layout(0.5f, 0, 0, 0, 0, titleView.GetHeight(), 0, 0);
            levelsListHeaderLabel.Size = levelsListHeader.Size;
            levelsListHeaderLabel.Layout(0.5f, 0.5f, 0.5f, 0.5f);
            
            LevelsListView.Layout(0.5f, 0, 0, 0, 0,
                    titleView.GetHeight() + levelsListHeader.Height, 0, 0);
            
            // Back and continue mirror each other at opposite ends, each using 24-unit offsets.
            backButton.Layout(0, 1, 0, 1, 24, 0, 0, 24);
            continueButton.Layout(1, 1, 1, 1, 0, 0, 24, 24);
        }

        /// <summary>
        /// Rebuilds the focus graph from scratch on each call, and does nothing while the
        /// navigation component is disabled.
        /// </summary>
        private void UpdateNavigation()
        {
            if (!navigation.enabled)
            {
                return;
            }
            
            // Old nodes are cleared because visible list rows come and go as the lists change.
            navigation.Clear();
            
            Node titleNode = navigation.Add(titleView.CloseButton.ButtonComponent);
            Node backNode = navigation.Add(backButton.ButtonComponent);
            Node continueNode = navigation.Add(continueButton.ButtonComponent);

            var featuresNodes = new System.Collections.Generic.List<Node>();
            foreach (UIListViewItem item in FeaturesListView.VisibleItems)
            {
                Node node = navigation.Add(item.SelectableComponent);
                featuresNodes.Add(node);
            }
            
            var levelsNodes = new System.Collections.Generic.List<Node>();
            foreach (UIListViewItem item in LevelsListView.VisibleItems)
            {
                Node node = navigation.Add(item.SelectableComponent);
                levelsNodes.Add(node);
            }

            // FirstOrDefault yields null for an empty list, so links aimed at that list are given
            // null.
            Node firstFeaturesNode = featuresNodes.FirstOrDefault();
            Node firstLevelsNode = levelsNodes.FirstOrDefault();

            titleNode.Down(firstFeaturesNode);
            
            // Feature rows chain vertically: the first goes up to the title close button and the
            // last goes down to continue. With three rows f0, f1 and f2, f0 is up title and down
            // f1, while f2 is up f1 and down continue. Every feature row goes right to the first
            // level row.
            for (var i = 0; i < featuresNodes.Count; i++)
            {
                Node up = i > 0 ? featuresNodes[i - 1] : titleNode;
                Node down = i < featuresNodes.Count - 1 ? featuresNodes[i + 1] : continueNode;
                Node right = firstLevelsNode;

                featuresNodes[i].Up(up).Down(down).Right(right);
            }

            // Level rows chain the same way, but the last one has no down link. Left leads to the
            // first feature row, and right wraps to the title close button.
            for (var i = 0; i < levelsNodes.Count; i++)
            {
                Node up = i > 0 ? levelsNodes[i - 1] : titleNode;
                Node down = i < levelsNodes.Count - 1 ? levelsNodes[i + 1] : null;
                Node left = firstFeaturesNode;
                Node right = titleNode;
                
                levelsNodes[i].Up(up).Down(down).Left(left).Right(right);
            }

            // Down from either button wraps to the title close button, and up from either returns
            // to the first feature row.
            continueNode.Up(firstFeaturesNode).Left(backNode).Right(firstLevelsNode).Down(titleNode);
            backNode.Up(firstFeaturesNode).Right(continueNode).Down(titleNode);
            
            // Focus starts on the title close button.
            navigation.Default = titleNode;
            
            navigation.UpdateTopology();
        }
    }
}
