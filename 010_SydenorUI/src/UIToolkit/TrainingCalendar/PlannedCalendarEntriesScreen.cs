/*
 * Shows planned calendar entries as an overlay. Init clears the content container, builds a route
 * or workout tile for each entry from the matching template, registers each tile and then calls
 * ReScan. SetUpNavigation connects the close button and the registered tiles for directional
 * input. Whenever the root's height changes, and only once layout exists, the header labels, close
 * button and scroll view switch between normal, compact and ultracompact style classes.
 */
using System.Collections.Generic;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.TrainingCalendar.Model;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.TrainingCalendar
{
    public class PlannedCalendarEntriesScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// SetupTile adds both classes to every tile root, and the second class gives the tile a
        /// pointer cursor.
        /// </summary>
        private const string ItemTileClass = "itemTile";
        private const string CustomCursorClass = "custom-cursor--pointer";

        /// <summary>
        /// The two height checks are independent, so a height below 650 also falls below 920 and
        /// gets both classes. A 700 high root gets only compact, a 600 high root gets both, and a
        /// 1000 high root gets neither.
        /// </summary>
        private const float CompactHeightThreshold = 920f;
        private const string CompactClassName = "compact";
        private const float UltraCompactHeightThreshold = 650f;
        private const string UltraCompactClassName = "ultracompact";

        [SerializeField]
        private VisualTreeAsset routeTileTemplate;

        [SerializeField]
        private VisualTreeAsset workoutTileTemplate;

        private Button closeButton;
        private VisualElement contentContainer;
        private Label titleLabel;
        private Label descriptionLabel;
        private VisualElement trainingTilesScrollView;

        /// <summary>
        /// SetupTile fills this list, and SetUpNavigation reads it to decide whether any tile links
        /// are made.
        /// </summary>
        private readonly List<Tile> tiles = new List<Tile>();

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close);

            contentContainer = root.AssertQ<VisualElement>("ContentContainer");
            titleLabel = root.AssertQ<Label>("HeaderTitleLabel");
            descriptionLabel = root.AssertQ<Label>("HeaderDescriptionLabel");
            trainingTilesScrollView = root.AssertQ("TrainingTilesScrollView");
            // Re-evaluates the compact classes every time the root is resized.
            root.RegisterCallback<GeometryChangedEvent>(OnGeometryChanged);

            // Also tries once on a later scheduler tick. If layout is not ready by then,
            // TryAdjustMargins returns early and the geometry callback covers the first layout
            // pass.
            root.schedule.Execute(TryAdjustMargins);
        }

        public void Init(TrainingCalendarPlannedEntriesViewModel viewModel)
        {
            contentContainer.Clear();
            
            // A view model that is neither a route nor a workout tile view model is skipped and
            // gets no tile.
            foreach (BaseTileViewModel tileViewModel in viewModel.PlannedEntries)
            {
                if (tileViewModel is RouteTileViewModel routeTileViewModel)
                {
                    // The template is instantiated and attached to the container before the tile
                    // wrapper is built over it.
                    TemplateContainer routeTileTemplateContainer = routeTileTemplate.Instantiate();
                    contentContainer.Add(routeTileTemplateContainer);
                    RouteTile routeTile = new RouteTile(routeTileTemplateContainer, routeTileViewModel);
                    SetupTile(routeTile);
                }
                else if (tileViewModel is WorkoutTileViewModel workoutTileViewModel)
                {
                    TemplateContainer workoutTileTemplateContainer = workoutTileTemplate.Instantiate();
                    contentContainer.Add(workoutTileTemplateContainer);
                    WorkoutTile workoutTile = new WorkoutTile(workoutTileTemplateContainer, workoutTileViewModel);
                    SetupTile(workoutTile);
                }
            }
            
            // Runs once after every tile has been added, not once per tile.
            ReScan();
        }

        private void SetupTile(Tile tile)
        {
            tile.Root.AddToClassList(ItemTileClass);
            tile.Root.AddToClassList(CustomCursorClass);
            // Position picking lets the tile root receive pointer events itself, and focusable
            // lets directional navigation land on it.
            tile.Root.pickingMode = PickingMode.Position;
            tile.Root.focusable = true;
            tiles.Add(tile);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = closeButton;

            // With no tiles, only the default is set and the close button gets no up or down
            // links.
            if (tiles.Count == 0)
            {
                return;
            }

            closeButton.Navigation(navigation)
                .Up(contentContainer)
                .Down(contentContainer);

            // Each tile points up and down at the close button, and left and right at the content
            // container rather than at neighbouring tiles.
            foreach (Tile tile in tiles)
            {
                tile.Root.Navigation(navigation)
                    .Up(closeButton)
                    .Down(closeButton)
                    .Left(contentContainer)
                    .Right(contentContainer);
            }
        }

        private void OnGeometryChanged(GeometryChangedEvent _)
        {
            TryAdjustMargins();
        }

        private void TryAdjustMargins()
        {
            // Layout height has no meaning before the first layout pass, so no classes change
            // until then.
            if (!root.IsLayouted())
            {
                return;
            }

            var rootHeight = root.layout.height;
            bool compact = rootHeight < CompactHeightThreshold;
            bool ultraCompact = rootHeight < UltraCompactHeightThreshold;

            titleLabel.EnableInClassList(CompactClassName, compact);
            titleLabel.EnableInClassList(UltraCompactClassName, ultraCompact);
            // The description label only ever gets the compact class, never ultracompact.
            descriptionLabel.EnableInClassList(CompactClassName, compact);
            closeButton.EnableInClassList(CompactClassName, compact);
            closeButton.EnableInClassList(UltraCompactClassName, ultraCompact);
            trainingTilesScrollView.EnableInClassList(CompactClassName, compact);
            trainingTilesScrollView.EnableInClassList(UltraCompactClassName, ultraCompact);
        }
    }
}
