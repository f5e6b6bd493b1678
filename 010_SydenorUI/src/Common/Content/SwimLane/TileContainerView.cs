/*
 * Wraps one tile slot in a list and connects it to the shared TileRecyclingFactory. Set records
 * the data and asks the factory for a tile, and the factory later calls SwapTile with either a
 * placeholder or the finished tile. SwapTile moves the selection, dim and tag callbacks onto the
 * new tile and hands the old tile back to be pooled. A Button added at startup sends clicks
 * through ButtonClick, where an external handler, edit-mode toggling and the tile's own click
 * action are tried in that order. Edit mode is read through the EditMode callback and shown by a
 * TileContainerEditOverlay placed on top of the tile.
 */
using System;
using Caliburn.Micro;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Workout.Tiles;
using PeldaRia.Analytics;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using PeldaRia.Utils;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Backend.Content.Container;
using Sydenor.Backend.Friend.Content.Container;
using Sydenor.Backend.Achievement.Content.Container;
using Sydenor.Backend.NewContent.Content.Container;
using Sydenor.Backend.User;
using Sydenor.UI.Achievement.Tiles;
using Sydenor.UI.Friend.Tiles;
using Sydenor.UI.NewContent.Tiles;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Content.SwimLane
{
    /// <summary>
    /// Responsible for initializing tile views and setting button interactions and press callback.
    /// </summary>
    public class TileContainerView : UIListViewItem, INavigationTargetView, ISelectHandler, IAddressableAnalyticView
    {
        /// <summary>
        /// Static, so all containers share one analytics manager resolved lazily on first use.
        /// </summary>
        private static IUiAnalyticsManager uiAnalyticsManager;
        
        #region properties

        private IUiAnalyticsManager UiAnalyticsManager
        {
            get
            {
                return uiAnalyticsManager ??= IoC.Get<IUiAnalyticsManager>();
            }
        }

        /// <summary>
        /// Holds the last data passed to Set, even when the factory could not build a tile for it.
        /// </summary>
        public ITileContainer RecentData { get; private set; }
        
        /// <summary>
        /// Space taken off the tile's width. With the default of 24, a slot 400 wide gets a tile
        /// 376 wide.
        /// </summary>
        public float Margin { get; set; } = 24f;

        public UIView NavigationTarget => tileView;

        public override Selectable SelectableComponent => buttonComponent;
        
        public int ColumnIndex { get; set; }

        public int RowIndex { get; set; }

        /// <summary>
        /// Placeholder tiles are never selectable, so clicks are ignored while a tile is still
        /// loading.
        /// </summary>
        private Boolean IsTileSelectable => isSelectable && tileView is not null && tileView is not PlaceholderTileView;

        public IAddressableViewAnalyticsData AnalyticPath => RecentData?.ViewModel?.Analytics;
        
        #endregion

        #region listeners

        /// <summary>
        /// When this returns true, the click is treated as handled and neither the edit overlay nor
        /// the tile sees it.
        /// </summary>
        public Func<IAddressable, Boolean> HandleTileClick { get; set; }
        
        public Func<Boolean> EditMode { get; set; }

        public Func<IAddressable, Boolean> EditModeSelected { get; set; }

        public Action<Boolean, ITileContainer> OnSelected { get; set; }
        

        #endregion

        #region state

        public Boolean IsEditMode => EditMode?.Invoke() ?? false;
        
        #endregion
        
        #region tiles

        private BaseTileView tileView;
        
        public BaseTileView GetCurrentTile() => tileView; 
        
        #endregion

        #region components
        
        private Button buttonComponent;
        
        #endregion

        #region views

        private TileContainerEditOverlay editOverlay;
        
        #endregion


        /// <summary>
        /// Shows or hides the overlay to match the current edit mode and reloads the stored
        /// selection from EditModeSelected. The tile is marked for layout because its dimmed
        /// background and suppressed tags depend on edit mode.
        /// </summary>
        public void EditModeUpdate()
        {
            if (IsEditMode)
            {
                editOverlay.Active = true;
                editOverlay.InitState(EditModeSelected.Invoke(RecentData?.Address));
            }
            else
            {
                editOverlay.Active = false;
            }

            if (tileView is not null)
            {
                tileView.NeedsLayoutChildren = true;
            }
        }
        
        protected override void Initialize()
        {
            base.Initialize();
            
            // Replaces the base selectable with a Button that has no automatic navigation, so
            // clicks arrive through ButtonClick.
            DestroyImmediate(SelectableComponent);
            
            buttonComponent = AddComponent<Button>();

            buttonComponent.onClick.AddListener(ButtonClick);
            
            UINavigation.SetNavigation(buttonComponent, UnityEngine.UI.Navigation.Mode.None);

            editOverlay = UIRect.Create<TileContainerEditOverlay>(transform, nameof(editOverlay));
            editOverlay.Hidden = true;

            // Adds RecentData to the overlay's selection flag so listeners know which tile was
            // marked or unmarked.
            editOverlay.OnSelected = selected =>
            {
                OnSelected?.Invoke(selected, RecentData);
            };
            
            AddComponent<MouseOverPointer>();
        }

        protected override void Start()
        {
            base.Start();
            // A container that received no tile before Start gets a placeholder at once.
            if (tileView == null)
                TileRecyclingFactory.Instance.RequestInitWithPlaceholder(this);
        }

        protected override void OnDestroy()
        {
            // The field is cleared before the tile is handed to the factory, so this container no
            // longer refers to a tile that is now in the pool.
            var recentTile = tileView;
            tileView = null;
            TileRecyclingFactory.Instance.OnContainerDestroy(this, recentTile);
            base.OnDestroy();            
        }

        private void UpdateButton()
        {
            if (buttonComponent != null)
            {
                // A tile that cannot be selected gets no target graphic, so the button shows no
                // press tint on it.
                buttonComponent.targetGraphic = IsTileSelectable ? tileView.ButtonTargetGraphic : null;
            }
        }
        
        private void ButtonClick()
        {
            if (!IsTileSelectable)
            {
                return;
            }

            // Comparing with true treats both a missing handler and a false result as "not
            // handled".
            if (HandleTileClick?.Invoke(RecentData?.Address) == true)
            {
                return;
            }
            
            if (EditMode?.Invoke() ?? false)
            {
                editOverlay.OnTileClicked(); 
                
                return;
            }
            
            // The interaction is reported before the tile acts on the click.
            UiAnalyticsManager.SendAddressableInteraction(this);
            tileView.OnClicked();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (tileView is not null)
            {
                tileView.Size = new Vector2(Width - Margin, Height);
                tileView.Position = Vector2.zero;

                tileView.NeedsLayoutChildren = true;
            }

            editOverlay.Width = Width;
            editOverlay.Height = Height;

            // The overlay is moved to the last sibling on every layout so it stays drawn above a
            // newly swapped tile.
            editOverlay.SetAsLastSibling();
        }

        /// <summary>
        /// Installs a new tile and returns the previous one, or null if there was none, so the
        /// caller can put it back in the pool. Callbacks on the old tile are cleared first, so a
        /// pooled tile no longer points at this container.
        /// </summary>
        public BaseTileView SwapTile(BaseTileView tile)
        {
            if (tile == null)
                throw new ArgumentNullException(nameof(tile));

            var recentTile = tileView;

            if (recentTile != null)
            {
                recentTile.Selected = null;
                recentTile.DimmedBackground = null;

                if (recentTile is AdvancedTileView advanced)
                {
                    advanced.SuppressTags = null;
                }
            }
            
            tileView = tile;
            tileView.Parent = transform;
            // Lambdas read Selected and IsEditMode when they run, so later changes to those values
            // still reach the tile.
            tileView.Selected = () => Selected?.Invoke();
            tileView.DimmedBackground = () => IsEditMode;

            if (tileView is AdvancedTileView tileAdvanced)
            {
                tileAdvanced.SuppressTags = () => IsEditMode;
            }

            if (EditMode?.Invoke() ?? false)
            {
                editOverlay.Active = true;
                editOverlay.InitState(EditModeSelected.Invoke(RecentData?.Address));
            }
            else
            {
                editOverlay.Active = false;
            }
            
            NeedsLayoutChildren = true;
            
            UpdateButton();

            // A tile view is reported only for real tiles that are visible in the hierarchy, not
            // for placeholders.
            if (tile is PlaceholderTileView == false && tile.ActiveInHierarchy)
            {
                UiAnalyticsManager.SendTileView(this);
            }
            
            return recentTile;
        }

        /// <summary>
        /// Any exception from the factory, such as one for an unsupported container type, is logged
        /// here and not passed on. The container then keeps its placeholder.
        /// </summary>
        public void Set(ITileContainer container)
        {
            RecentData = container;
            try
            {
                TileRecyclingFactory.Instance.RequestTileUpdate(this, container);
            }
            catch (Exception e)
            {
                log.Error(e, $"Failed to get tile: {e.Message}");
            }
        }

        public Action Selected;

        private Boolean isSelectable = true;
        public void SetSelectable(Boolean isSelectable)
        {
            this.isSelectable = isSelectable;
            // Turns the hover pointer on or off to match selectability, when that component is
            // present.
            if (TryGetComponent(out MouseOverPointer component))
                component.enabled = isSelectable;
            UpdateButton();
        }

        public void OnSelect(BaseEventData eventData)
        {
            // This raises Selected only when the tile itself is not selectable.
            if (!IsTileSelectable)
                Selected?.Invoke();
        }

        /// <summary>
        /// Reports a tile view again when the page comes back, but only for slots that have data.
        /// </summary>
        public void OnPageReappeared()
        {
            if (RecentData != null)
            {
                UiAnalyticsManager.SendTileView(this);
            }
        }
    }
}
