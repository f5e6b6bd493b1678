/*
 * A button view that grows an icon and a label lazily. Reading Image or Label creates that child,
 * and HasImage and HasLabel report only children already created, so reading Text or Icon never
 * adds a child but setting them does. SetPreferredWidth sizes the button from GetContentWidth and
 * the insets, and LayoutChildren lines the children up from the same content width. Of the pointer
 * and selection callbacks only OnSelect acts: it raises OnSelected with this button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PeldaRia.UI
{
    /// <summary>
    /// A view with a Button, an optional icon and an optional label, made on first use. The icon
    /// and label sit side by side, centred, with Space between them and the icon on the side
    /// IconPosition names.
    /// </summary>
    public class UIButton : UIView, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public class ButtonSelectedEvent : UnityEvent<UIButton> {}

        public const float DefaultInset = 10f;
        public const float DefaultSpace = 10f;

        /// <summary>
        /// Stays null until the Label or Image getter first runs.
        /// </summary>
        protected UILabel label;
        protected UIImage image;

        public Button ButtonComponent { get; private set; }

        public Button.ButtonClickedEvent OnClick
        {
            get => ButtonComponent.onClick;
            set => ButtonComponent.onClick = value;
        }

        /// <summary>
        /// A field of its own, unlike OnClick, which passes straight through to the Button's event.
        /// </summary>
        public ButtonSelectedEvent OnSelected = new ButtonSelectedEvent();

        public UILabel Label
        {
            get
            {
                if (label == null)
                {
                    label = Create<UILabel>(transform, "Label");
                    label.Alignment = TextAnchor.MiddleCenter;
                    // A new child changes the content width, so the layout is redone.
                    NeedsLayoutChildren = true;
                }

                return label;
            }
        }

        public UIImage Image
        {
            get
            {
                if (image == null)
                {
                    image = Create<UIImage>(transform, "Image");
                    // The icon takes no raycasts, which leaves clicks to the button's own image.
                    image.ImageComponent.raycastTarget = false;
                    NeedsLayoutChildren = true;
                }

                return image;
            }
        }

        protected bool HasLabel => label != null;

        protected bool HasImage => image != null;

        public string Text
        {
            // Tests HasLabel first, so reading the text never creates a label.
            get => HasLabel ? Label.Text : null;
            set
            {
                Label.Text = value;
                NeedsLayoutChildren = true;
            }
        }

        public bool Interactable
        {
            get => ButtonComponent.interactable;
            set => ButtonComponent.interactable = value;
        }

        public Sprite Icon
        {
            get => HasImage ? Image.Sprite : null;
            set
            {
                Image.Sprite = value;
                NeedsLayoutChildren = true;
            }
        }

        public float LeftInset { get; set; }

        public float RightInset { get; set; }

        public float Space { get; set; }

        /// <summary>
        /// SetPreferredWidth never goes below MinWidth, nor above MaxWidth when it is above 0.
        /// </summary>
        public float MinWidth { get; set; }

        public float MaxWidth { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            ButtonComponent = AddComponent<Button>();
            ButtonComponent.targetGraphic = ImageComponent;

            // The inset and Space setters don't mark the layout dirty; new values take effect on
            // the next SetPreferredWidth or layout.
            LeftInset = DefaultInset;
            RightInset = DefaultInset;
            Space = DefaultSpace;
        }

        /// <summary>
        /// The content's width plus both insets.
        /// </summary>
        public virtual void SetPreferredWidth()
        {
            // Example: insets 10 each, content 90, MinWidth 0 and MaxWidth 100 give 110, which is
            // cut to 100. A MaxWidth of 0 means no cap.
            float width = Mathf.Max(MinWidth, LeftInset + GetContentWidth() + RightInset);

            if (MaxWidth > 0f)
            {
                width = Mathf.Min(width, MaxWidth);
            }

            Width = width;
        }

        protected virtual float GetContentWidth()
        {
            float width = 0f;

            if (HasImage)
            {
                width += Image.Width;
            }

            if (HasLabel)
            {
                // The label's current width is used as it stands; nothing here trims it to its
                // text.
                width += Label.Width;
            }

            if (HasImage && HasLabel)
            {
                // Space is counted only between two children, never beside a lone one.
                width += Space;
            }

            return width;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The content is centred between the insets; e.g. width 200, insets 10, icon 20,
            // space 10 and label 60 start the icon at 10 + (180 - 90) / 2 = 55.
            float x = LeftInset + (Width - LeftInset - RightInset - GetContentWidth()) / 2f;

            if (HasImage)
            {
                // Only the vertical centre is set here; each child keeps its own size.
                Image.CenterY = Height / 2f;
            }

            if (HasLabel)
            {
                Label.CenterY = Height / 2f;
            }

            if (HasImage && HasLabel)
            {
                // IconPosition.Left puts the icon first; any other value puts the label first,
                // with the icon to its right.
                UIRect first = IconPosition == IconPosition.Left ? (UIRect)Image : Label;
                UIRect second = IconPosition == IconPosition.Left ? (UIRect)Label : Image;
                first.Left = x;
                second.Left = first.Right + Space;
            }
            else if (HasImage)
            {
                Image.Left = x;
            }
            else if (HasLabel)
            {
                Label.Left = x;
            }
        }

        public IconPosition IconPosition { get; set; }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            OnSelected.Invoke(this);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }
}
