/*
 * Implements a dropdown as a button whose label shows the selected item's text. Clicking the
 * button opens or closes a scroll view of toggle items. While the list is open, the items view and
 * a transparent full-size blocker button move under the nearest UIScreen, or else the dropdown's
 * parent, so they draw on top; a click on the blocker closes the list. HideItems moves both back
 * under the dropdown. OnItemValueChanged keeps exactly one item on, updates the label and raises
 * OnValueChanged. As an IEscapeHandler, the dropdown blocks escape while open and closes on
 * escape.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

using PeldaRia.UI.Events;

namespace PeldaRia.UI.Dropdown {
    public class UIDropdown : UIButton, IEscapeHandler {
        public class DropdownEvent : UnityEvent<int> {}

        public class DropdownSelectedEvent : UnityEvent<UIDropdown> {}

        public const float DefaultItemHeight = 30f;
        public const float DefaultItemsViewInset = 2f;
        
        private readonly List<UIDropdownItem> items = new List<UIDropdownItem>();

        private UIButton blockerButton;

        public UIScrollView ItemsView { get; protected set; }
        public int ItemCount => items.Count;

        /// <summary>
        /// The getter returns -1 when no item is on. The setter turns the toggle on, which goes
        /// through OnItemValueChanged, so the label, the event and closing the list all follow from
        /// it.
        /// </summary>
        public int SelectedIndex
        {
            get => items.FindIndex(x => x.IsOn);
            set => items[value].IsOn = true;
        }

        /// <summary>
        /// Sets every toggle directly without events, so OnItemValueChanged does not run and
        /// neither Text nor OnValueChanged changes.
        /// </summary>
        public int SelectedIndexWithoutNotify
        {
            get => items.FindIndex(x => x.IsOn);
            set
            {
                UIDropdownItem selected = items[value];
                foreach (UIDropdownItem item in items) {
                    item.ToggleComponent.SetIsOnWithoutNotify(item == selected);
                }
            }
        }  

        public float MaxHeight { get; set; }
        public float ItemHeight { get; set; }

        public DropdownEvent OnValueChanged = new DropdownEvent();

        public UIDropdownItem.DropdownItemEvent OnItemAdded = new UIDropdownItem.DropdownItemEvent();

        // IEscapeHandler.
        public bool BlockEscape => !ItemsView.Hidden;

        /// <summary>
        /// Does nothing if the list is already open or if there are no items.
        /// </summary>
        public void ShowItems()
        {
            if (!ItemsView.Hidden) { return; }
            if (items.Count == 0) { return; }

            ItemsView.Hidden = false;
            blockerButton.Hidden = false;

            // Change parent for dropdown and block button in order to make them visible when in modal dialogs.
            // Change back to original parent once items view is hidden.
            var uiScreen = GetComponentInParent<UIScreen>();

            if (uiScreen != null) {
                ItemsView.Parent = uiScreen.transform;
                blockerButton.Parent = uiScreen.transform;
            }
            else {
                ItemsView.Parent = Parent;
                blockerButton.Parent = Parent;
            }

            // The blocker is sent to the front first and the items view after it, so the list
            // stays clickable above the blocker.
            blockerButton.SetAsLastSibling();
            ItemsView.SetAsLastSibling();

            NeedsLayoutChildren = true;

            // Setup navigation on items for keyboard navigation.
            for (int i = 0; i < items.Count; i++) {
                UIDropdownItem item = items[i];
                UIDropdownItem previous = i > 0 ? items[i - 1] : null;
                // The first item has no up target and the last has no down target, so keyboard
                // navigation stops at the ends.
                UIDropdownItem next = i < ItemCount - 1 ? items[i + 1] : null;
                
                Navigation navigation = item.ToggleComponent.navigation;
                navigation.mode = Navigation.Mode.Explicit;
                navigation.selectOnUp = previous != null ? previous.ToggleComponent : null;
                navigation.selectOnDown = next != null ? next.ToggleComponent : null;
                item.ToggleComponent.navigation = navigation;
            }

            // Select item.
            if (items.Count > 0) {
                UIDropdownItem selectedItem = items.Find(x => x.IsOn);
                if (selectedItem == null) {
                    selectedItem = items[0];
                }

                // Focus goes to the selected item, or to the first item when none is on.
                EventSystem.current?.SetSelectedGameObject(selectedItem.gameObject);
            }
        }

        public void HideItems()
        {
            // The selection returns to the dropdown itself so that focus does not stay on a hidden
            // item.
            if (ItemsView.Hidden) { return; }

            ItemsView.Hidden = true;
            blockerButton.Hidden = true;

            // Unselect the item.
            EventSystem.current?.SetSelectedGameObject(gameObject);

            // Set back to original parent when hiding.
            ItemsView.Parent = transform;
            blockerButton.Parent = transform;
        }

        public void AddItem(string text)
        {
            // The name uses the count before adding, so the first item is "Item 1".
            UIDropdownItem item = Create<UIDropdownItem>(ItemsView.Content.transform, $"Item {ItemCount + 1}");
            item.Text = text;
            item.OnValueChanged.AddListener(OnItemValueChanged);

            items.Add(item);

            OnItemAdded.Invoke(item);

            NeedsLayoutChildren = true;
        }

        public void AddItems(params string[] texts)
        {
            foreach (string text in texts) {
                AddItem(text);
            }
        }

        public void SetItems(params string[] texts)
        {
            ClearItems();
            AddItems(texts);
        }

        /// <summary>
        /// Does not reset Text; the label keeps the last selected text until another item is
        /// chosen.
        /// </summary>
        public void ClearItems()
        {
            foreach (UIDropdownItem item in items) {
                Destroy(item.gameObject);
            }

            items.Clear();
        }

        public UIDropdownItem GetItem(int index)
        {
            return items[index];
        }

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Color.white;
            OnClick.AddListener(OnClicked);

            Label.Alignment = TextAnchor.MiddleLeft;
            Label.HorizontalOverflow = HorizontalWrapMode.Wrap;
            Label.VerticalOverflow = VerticalWrapMode.Truncate;

            ItemsView = Create<UIScrollView>(transform, "ItemsView");
            // The scroll bars are removed and scrolling is clamped with no elasticity.
            Destroy(ItemsView.VerticalScrollBar.gameObject);
            Destroy(ItemsView.HorizontalScrollBar.gameObject);
            ItemsView.Elasticity = 0f;
            ItemsView.MovementType = ScrollRect.MovementType.Clamped;
            ItemsView.Hidden = true;

            blockerButton = Create<UIButton>(transform, "blockerButton");
            blockerButton.BackgroundColor = Color.clear;
            blockerButton.OnClick.AddListener(HideItems);
            blockerButton.Hidden = true;

            LeftInset = 15f;
            RightInset = 15f;

            ItemHeight = DefaultItemHeight;

            Size = new Vector2(160f, DefaultItemHeight);
        }

        protected override void LayoutChildren()
        {
            // Does not call the base layout. It lays out the border, label and image itself, plus
            // the list when it is open.
            NeedsLayoutChildren = false;

            LayoutBorder();

            Label.TrimSize();
            // With the default Width 160 and 15 insets on each side, the label is 130 wide.
            Label.Width = Width - (LeftInset + RightInset);
            Label.Layout(0f, 0.5f, 0f, 0.5f, LeftInset, 0f, 0f, 0f);

            if (HasImage) {
                Image.Layout(1f, 0.5f, 1f, 0.5f, 0f, 0f, RightInset, 0f);
            }

            if (!ItemsView.Hidden) {
                LayoutItemsView();
            }

            // While open, the blocker fills its parent, which is the screen or the dropdown's
            // parent.
            if (!blockerButton.Hidden) {
                blockerButton.Position = new Vector2(0f, 0f);
                blockerButton.Size = blockerButton.ParentSize;
            }
        }

        private void SetItemsViewSize()
        {
            ItemsView.Width = Width;
            float contentHeight = ItemCount * ItemHeight;

            // A MaxHeight of 0 means no cap. For example, 10 items of 30 give content 300; with
            // MaxHeight 200 the view is 200 tall and the content scrolls.
            if (MaxHeight == 0f || contentHeight <= MaxHeight) {
                ItemsView.Height = contentHeight;
            }
            else {
                ItemsView.Height = MaxHeight;
            }

            ItemsView.Content.Height = contentHeight;
            ItemsView.Viewport.Size = ItemsView.Size;
        }

        protected void LayoutItemsView()
        {
            SetItemsViewSize();

            for (int i = 0; i < ItemCount; i++) {
                UIDropdownItem item = items[i];
                item.Width = ItemsView.Width;
                item.Height = ItemHeight;
                // Items are placed in content coordinates, one ItemHeight apart from y = 0.
                item.Position = new Vector2(0f, i * ItemHeight);
            }

            UIRect parentRect = ItemsView.ParentRect;

            // The dropdown's position is converted into the coordinates of the items view's
            // current parent, falling back to the origin.
            if (!TryGetPositionInParent(parentRect, out Vector2 positionInParent)) {
                positionInParent = Vector2.zero;
            }

            ItemsView.CenterX = positionInParent.x + 0.5f * Width;
            ItemsView.Top = positionInParent.y + Height + DefaultItemsViewInset;

            // The list opens below by default and flips above only when it sits in the lower half
            // and overflows. For example, in a 600-tall parent, a 30-tall dropdown at y 500 with a
            // 150-tall list gives bottom 682, so the list's bottom moves to 498.
            if (ItemsView.CenterY > 0.5f * parentRect.Height) {
                if (ItemsView.Bottom > parentRect.Height) {
                    ItemsView.Bottom = positionInParent.y - DefaultItemsViewInset;
                }
            }
        }

        protected void OnClicked()
        {
            if (ItemsView.Hidden) {
                ShowItems();
            }
            else {
                HideItems();
            }
        }

        // IEscapeHandler.
        public void OnEscape()
        {
            HideItems();
        }

        /// <summary>
        /// Listeners are detached first because setting IsOn on other toggles raises their events,
        /// which would re-enter this method.
        /// </summary>
        protected void OnItemValueChanged(UIDropdownItem item)
        {
            foreach (UIDropdownItem i in items)
            {
                i.OnValueChanged.RemoveListener(OnItemValueChanged);
            }

            bool sendValueChanged = false;

            // A newly turned-on item clears all others and is the only case that raises
            // OnValueChanged.
            if (item.IsOn) {
                foreach (UIDropdownItem i in items)
                {
                    i.IsOn = false;
                }

                item.IsOn = true;
                sendValueChanged = true;
            }
            else if (SelectedIndex == -1) {
                item.IsOn = true;
            }

            foreach (UIDropdownItem i in items)
            {
                i.OnValueChanged.AddListener(OnItemValueChanged);
            }

            HideItems();

            // Runs after the listeners are restored and the list is hidden.
            Text = items[SelectedIndex].Text;
            if (sendValueChanged) {
                OnValueChanged.Invoke(SelectedIndex);
            }
        }

        /// <summary>
        /// The content width is the label's width, or 0 when there is no label.
        /// </summary>
        protected override float GetContentWidth()
        {
            if (!HasLabel) { return 0f; }

            return Label.Width;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            OnSelected.Invoke(this);
        }
    }
}
