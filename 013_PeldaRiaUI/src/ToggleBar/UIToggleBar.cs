using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PeldaRia.UI.ToggleBar
{
    /// <summary>
    /// A row of segments of which exactly one is on. The segments sit InnerOffset inside the bar,
    /// Space apart, each as wide as its content plus Inset on both sides; the bar itself is a
    /// selectable, so navigation can move onto it as a whole.
    /// </summary>
    public class UIToggleBar : UIView
    {
        public class ItemAddedEvent : UnityEvent<UIToggleBarItem> {}

        public class ValueChangedEvent : UnityEvent<int> {}

        private readonly List<UIToggleBarItem> items = new List<UIToggleBarItem>();

        public ItemAddedEvent OnItemAdded { get; } = new ItemAddedEvent();

        /// <summary>
        /// Raised with the index of the item that was switched on.
        /// </summary>
        public ValueChangedEvent OnValueChanged { get; } = new ValueChangedEvent();

        public ToggleGroup ToggleGroupComponent { get; private set; }

        public Selectable SelectableComponent { get; private set; }

        public float Inset { get; set; }

        public float Space { get; set; }

        public Vector2 InnerOffset { get; set; }

        public int ItemCount => items.Count;

        /// <summary>
        /// The index of the item that is on, or -1 when there is none.
        /// </summary>
        public int SelectedIndex
        {
            get => items.FindIndex(item => item.IsOn);
            set
            {
                if (value >= 0 && value < items.Count)
                    items[value].IsOn = true;
            }
        }

        public UIToggleBarItem GetItem(int index) => items[index];

        protected override void Initialize()
        {
            base.Initialize();
            ToggleGroupComponent = AddComponent<ToggleGroup>();
            SelectableComponent = AddComponent<Selectable>();
        }

        public void AddTextItems(params string[] texts)
        {
            foreach (var text in texts)
            {
                var item = AddItem<UIToggleBarTextItem>();
                item.Text = text;
            }
        }

        /// <summary>
        /// Each pair is a text and the Resources path of its icon (null for none).
        /// </summary>
        public void AddImageTextItems(params (string text, string iconPath)[] texts)
        {
            foreach (var (text, iconPath) in texts)
            {
                var item = AddItem<UIToggleBarImageTextItem>();
                item.ImageLabel.Text = text;
                if (iconPath != null)
                    item.ImageLabel.Sprite = Resources.Load<Sprite>(iconPath);
            }
        }

        private T AddItem<T>() where T : UIToggleBarItem
        {
            var item = Create<T>(transform, typeof(T).Name);
            int index = items.Count;
            items.Add(item);
            item.ToggleComponent.group = ToggleGroupComponent;
            // The first item starts on, so one item is always selected.
            item.IsOn = index == 0;
            item.ToggleComponent.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                    OnValueChanged.Invoke(index);
            });
            OnItemAdded.Invoke(item);
            NeedsLayoutChildren = true;
            return item;
        }

        private float GetItemWidth(UIToggleBarItem item) => item.GetContentWidth() + 2f * Inset;

        /// <summary>
        /// Sets the width to fit every item with its insets, the spaces and the inner offset.
        /// </summary>
        public void SetPreferredWidth()
        {
            float width = 2f * InnerOffset.x + Mathf.Max(0, items.Count - 1) * Space;
            foreach (var item in items)
                width += GetItemWidth(item);
            Width = width;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            float x = InnerOffset.x;
            float height = Height - 2f * InnerOffset.y;
            foreach (var item in items)
            {
                item.Size = new Vector2(GetItemWidth(item), height);
                item.Position = new Vector2(x, InnerOffset.y);
                item.NeedsLayoutChildren = true;
                x = item.Right + Space;
            }
        }
    }
}
