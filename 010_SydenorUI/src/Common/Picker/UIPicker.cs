/*
 * Base for a dropdown-style picker: a preview Item toggles a hidden grid of palette items.
 * Clicking a grid item closes the grid, updates the preview and raises ItemChangedAction.
 * Subclasses create the items in Set and supply GetSelectedItemIndex. The base wires explicit
 * navigation across the grid one frame after it opens, and moves focus back to the preview when it
 * closes. The grid also closes on an outside click or on escape, and LayoutChildren places it
 * beside the preview according to PalleteAlignment.
 */
using System;
using System.Collections;
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using PeldaRia.UI.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Picker
{
    public abstract class UIPicker<T>: UIView, IEscapeHandler
    {
        /// <summary>
        /// Default column count. With 50-wide cells, 10 spacing and 10 padding, a full row is 10 +
        /// 5*50 + 4*10 + 10 = 310 wide.
        /// </summary>
        private const int maxColumnCount = 5;
        protected UIView paletteGrid;
        private GridLayoutGroup paletteLayout;

        public abstract UIPickerItem<T> Item { get; }
        public PaletteAlignmentEnum PalleteAlignment
        {
            get => palleteAlignment;
            set
            {
                palleteAlignment = value;
                NeedsLayoutChildren = true;
            }
        }
        
        /// <summary>
        /// Counts grid children, which are the palette items the subclasses create.
        /// </summary>
        protected int ItemCount => paletteGrid.transform.childCount;

        private int ColumnCount => paletteGrid.GetComponent<GridLayoutGroup>().constraintCount;

        public Action<T> ItemChangedAction { get; set; }
        public bool BlockEscape => paletteGrid.Active;

        protected override void Initialize()
        {
            base.Initialize();
            paletteGrid = Create<UIView>(transform);
            paletteGrid.BackgroundColor = Colors.White15;
            paletteGrid.SetCornerRadius(16);

            // Preferred-size fitting makes the grid's size follow the GridLayoutGroup, so it grows
            // with the number of items and columns.
            var paletteSizeFitter = paletteGrid.AddComponent<ContentSizeFitter>();
            paletteSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            paletteSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;

            paletteLayout = paletteGrid.AddComponent<GridLayoutGroup>();
            paletteLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            paletteLayout.constraintCount = maxColumnCount;
            paletteLayout.cellSize = new Vector2(50, 50);
            paletteLayout.spacing = new Vector2(10, 10);
            paletteLayout.padding = new RectOffset(10, 10, 10, 10);

            paletteGrid.Active = false;

            // Reading Item here creates the subclass's lazy preview item, so every picker has one
            // before any Set call.
            Item.ButtonComponent.onClick.AddListener(PickerClicked);

            BackgroundColor = Colors.Clear;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribed only while enabled and removed again in OnDisable, so a disabled picker
            // does not react to clicks.
            InputController.Instance.Click += HideOnOutsideClick;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            InputController.Instance.Click -= HideOnOutsideClick;
        }

        public void PickerClicked()
        {
            paletteGrid.Active = !paletteGrid.Active;
            
            if (paletteGrid.Active)//move palettes front
            {
                // Only z changes, set 1000 below the parent's z; x and y keep their current
                // values.
                paletteGrid.RectTransform.localPosition = 
                    new Vector3(paletteGrid.RectTransform.localPosition.x, paletteGrid.RectTransform.localPosition.y, 
                        Parent.localPosition.z - 1000);
            }
            else
            {
                // On close, focus returns to the preview so keyboard or gamepad navigation
                // continues from it.
                EventSystem.current?.SetSelectedGameObject(Item.gameObject);
            }
            
            // Relayout and navigation setup are deferred to the coroutine rather than run in this
            // frame.
            StartCoroutine(SetLayoutInCoroutine());
        }

        private IEnumerator SetLayoutInCoroutine()
        {
            yield return null;//wait for next frame to allow any ui size modifications
            NeedsLayoutChildren = true;
            if(paletteGrid.Active)
            {
                SetupNavigation();
            }
        }
        
        /// <summary>
        /// Links each grid item explicitly to its neighbours by child index, then selects the item
        /// that GetSelectedItemIndex reports.
        /// </summary>
        protected virtual void SetupNavigation()
        {
            //setup navigation
            for (var i = 0; i < paletteGrid.transform.childCount; i++)
            {
                var item = GetPickerItem(i);
                var itemLeft = GetPickerItemLeft(i);
                var itemRight = GetPickerItemRight(i);
                var itemAbove = GetPickerItemAbove(i);
                var itemBelow = GetPickerItemBelow(i);

                var nav = item.ButtonComponent.navigation;
                nav.mode = UnityEngine.UI.Navigation.Mode.Explicit;
                nav.selectOnLeft = itemLeft==null? null: itemLeft.ButtonComponent;
                nav.selectOnRight = itemRight==null? null: itemRight.ButtonComponent;
                nav.selectOnUp = itemAbove==null? null : itemAbove.ButtonComponent;
                nav.selectOnDown = itemBelow==null? null: itemBelow.ButtonComponent;

                item.ButtonComponent.navigation = nav;
            }

            EventSystem.current?.SetSelectedGameObject(GetPickerItem(GetSelectedItemIndex()).gameObject);
        }
        
        protected abstract int GetSelectedItemIndex();
        
        /// <summary>
        /// Left and right follow child order across row ends: with 5 columns, item 5's left
        /// neighbour is item 4, at the end of the row above.
        /// </summary>
        private UIPickerItem<T> GetPickerItemLeft(int currentItemIndex)
        {
            return currentItemIndex == 0 ? null : GetPickerItem(currentItemIndex - 1);
        }

        private UIPickerItem<T> GetPickerItemRight(int currentItemIndex)
        {
            return currentItemIndex >= ItemCount - 1 ? null : GetPickerItem(currentItemIndex + 1);
        }

        /// <summary>
        /// The first ColumnCount items have no neighbour above.
        /// </summary>
        private UIPickerItem<T> GetPickerItemAbove(int currentItemIndex)
        {
            return currentItemIndex < ColumnCount ? null : GetPickerItem(Math.Max((currentItemIndex - ColumnCount), 0));
        }

        /// <summary>
        /// The target below is clamped to the last item: with 7 items in 5 columns, item 1 and item
        /// 4 both point down to item 6.
        /// </summary>
        private UIPickerItem<T> GetPickerItemBelow(int currentItemIndex)
        {
            return GetPickerItem(Math.Min(currentItemIndex + ColumnCount, ItemCount - 1));
        }

        protected UIPickerItem<T> GetPickerItem(int index)
        {
            return paletteGrid.transform.GetChild(index).GetComponent<UIPickerItem<T>>();
        }

        /// <summary>
        /// Tests the current pointer position against the grid using Camera.main; with no pointer,
        /// the point (0,0) is tested.
        /// </summary>
        private void HideOnOutsideClick()
        {
            if (!paletteGrid.Active)
                return;

            var camera = Camera.main;
            var rect = paletteGrid.RectTransform;
            if (!RectTransformUtility.RectangleContainsScreenPoint(rect, Pointer.current?.position?.ReadValue() ?? Vector2.zero, camera))
            {
                paletteGrid.Active = false;
            }
        }

        /// <summary>
        /// Fewer items than the maximum shrink the column count to the item count, so two items
        /// give a single row of two. Otherwise the current column count is left unchanged.
        /// </summary>
        public virtual void Set(T currentSelectedItem, params T[] allItems)
        {
            if (allItems.Length < maxColumnCount)
            {
                paletteLayout.constraintCount = allItems.Length;
            }
        }

        /// <summary>
        /// Called from an item inside the open grid, so PickerClicked here closes the grid and
        /// returns focus to the preview. Only then is the new value applied and reported.
        /// </summary>
        protected void ItemSelected(T item)
        {
            PickerClicked();
            SetItem(item);
            ItemChangedAction?.Invoke(item);
        }
        
        public abstract void SetItem(T item);

        /// <summary>
        /// The picker takes the preview's size, and the grid is placed against the preview's edges
        /// with a 10-unit gap.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            Size = Item.Size;
            Item.Layout(0.5f, 0.5f, 0.5f, 0.5f, 0, 0, 0, 0);
            // The switch matches by value. RightCenter, BottomCenter and LeftCenter equal
            // TopCenter, and RightBottom, BottomRight and LeftBottom equal TopRight, so they take
            // those branches. TopLeft and the other names equal to 0 reach the default and throw.
            switch (palleteAlignment)
            {
                case PaletteAlignmentEnum.TopCenter:
                    paletteGrid.CenterY = Item.CenterY;
                    paletteGrid.Right = Item.Left - 10;
                    break;
                case PaletteAlignmentEnum.TopRight:
                    paletteGrid.Top = Item.Bottom + 10;
                    paletteGrid.Left = Item.Left - 10;
                    break;
                default:
                    throw new Exception("not implemented");
            }
        }

        public void OnEscape()
        {
            if (paletteGrid.Active)
            {
                paletteGrid.Active = false;
                EventSystem.current?.SetSelectedGameObject(Item.gameObject);
            }
        }

        /// <summary>
        /// Defaults to TopRight; the PalleteAlignment setter flags a relayout.
        /// </summary>
        private PaletteAlignmentEnum palleteAlignment = PaletteAlignmentEnum.TopRight;

        /// <summary>
        /// Only three distinct values exist, 0, 1 and 2; the later names alias them.
        /// </summary>
        public enum PaletteAlignmentEnum
        {
            TopLeft, TopCenter, TopRight, RightTop = 0, RightCenter = 1, RightBottom = 2, BottomLeft = 0,
            BottomCenter = 1, BottomRight = 2, LeftTop = 0, LeftCenter = 1, LeftBottom = 2
        }
    }
}
