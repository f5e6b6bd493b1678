/*
 * Wraps a UI Toolkit Button as a filter chip with an optional icon, a text label, a cross icon and
 * an optional "new" badge. Selection and deselectability are stored only as USS classes on the
 * button, so styles and code read the same state. A click does not toggle the chip itself. It
 * reports the slug and the requested new state through SelectionChanged, and the owner sets
 * Selected again when it refreshes.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class SearchFilterButton : UitkTemplateScript
    {
        private readonly Label label;
        protected readonly Image  icon;

        public Button ButtonElement { get; private set; }

        public string Name { get; set; }
        public string Slug { get; set; }

        /// <summary>
        /// The analytics name describes what a click would do. A selected chip with slug "x"
        /// reports "x_off", an unselected one reports "x_on", and a click that would do nothing
        /// reports null.
        /// </summary>
        private string GetAnalyticsName() => IsClickNoOp ? null : Slug + "_" + (Selected ? "off" : "on");

        /// <summary>
        /// Clicking a selected chip that may not be deselected does nothing.
        /// </summary>
        private bool IsClickNoOp => Selected && !Deselectable;

        public string Text
        {
            get => label.text;
            set => label.text = value;
        }

        public bool Selected
        {
            get => ButtonElement.ClassListContains("selected");
            set => ButtonElement.EnableInClassList("selected", value);
        }

        /// <summary>
        /// The flag is stored inverted: when the "not-deselectable" class is absent the chip is
        /// deselectable, so a new button is deselectable by default.
        /// </summary>
        public bool Deselectable
        {
            get => !ButtonElement.ClassListContains("not-deselectable");
            set => ButtonElement.EnableInClassList("not-deselectable", !value);
        }

        public Action<string, bool> SelectionChanged { get; set; }

        private void OnClicked()
        {
            if (IsClickNoOp) return;

            // Passes the requested state, which is the opposite of the current one. Selected
            // itself is left unchanged here.
            SelectionChanged?.Invoke(Slug, !Selected);
        }

        private static Button CreateBasicButton()
        {
            var button = new Button();
            button.AddToClassList("filter-button");

            return button;
        }


        public SearchFilterButton()
            : base(CreateBasicButton())
        {
            ButtonElement = Root as Button;

            // Reuses an Image with the "icon" class if the element already has one. Otherwise a
            // hidden one is appended, so among created children the icon comes before the label.
            icon = Root.Q<Image>(null, "icon");
            if (icon == null)
            {
                icon = new Image();
                icon.AddToClassList("icon");
                ButtonElement.Add(icon);
                icon.SetDisplay(false);
            }

            label = Root.Q<Label>("Label");

            if (label == null)
            {
                label = new Label();
                ButtonElement.Add(label);
            }

            // The cross icon is appended after the icon and the label.
            VisualElement crossIcon = new VisualElement();
            crossIcon.AddToClassList("cross-icon");
            ButtonElement.Add(crossIcon);

            ButtonElement.Clicked(OnClicked, GetAnalyticsName);
        }

        public SearchFilterButton(Button button) : base(button)
        {
            ButtonElement = button;

            icon = ButtonElement.Q<Image>(null, "icon");
            if (icon == null)
            {
                icon = new Image();
                icon.AddToClassList("icon");
                ButtonElement.Add(icon);
                icon.SetDisplay(false);
            }

            label = ButtonElement.Q<Label>("Label");

            if (label == null)
            {
                label = new Label();
                ButtonElement.Add(label);
            }

            VisualElement crossIcon = new VisualElement();
            crossIcon.AddToClassList("cross-icon");
            ButtonElement.Add(crossIcon);

            ButtonElement.Clicked(OnClicked, GetAnalyticsName);
        }

        public void SetNewTag(bool show)
        {
            // The badge is created lazily on the first call with show set to true, and later calls
            // only toggle its display. PickingMode.Ignore lets clicks on the badge reach the
            // button.
            Label tag = ButtonElement.Q<Label>("NewTag");

            if (tag == null)
            {
                if (!show) return;

                tag = new Label(I18n.Get("RideSettingsNewTag").ToUpper())
                {
                    name = "NewTag"
                };
                tag.AddToClassList("filter-button__new-tag");
                tag.pickingMode = PickingMode.Ignore;
                ButtonElement.Add(tag);
            }

            tag.SetDisplay(show);
        }

        public void SetSprite(Sprite sprite)
        {
            icon.sprite = sprite;
            icon.SetDisplay(sprite != null);
        }

        public void SetVectorIcon(VectorImage vector)
        {
            icon.vectorImage = vector;
            icon.SetDisplay(vector != null);
        }

        public void SetIcon(string iconPath)
        {
            if (string.IsNullOrEmpty(iconPath))
            {
                icon.SetDisplay(false);
                return;
            }

            // Paths containing "/Vector/" load a VectorImage and all others load a Sprite. A
            // failed load returns null, which hides the icon.
            if (iconPath.Contains("/Vector/"))
            {
                VectorImage vector = Resources.Load<VectorImage>(iconPath);
                SetVectorIcon(vector);
            }
            else
            {
                Sprite sprite = Resources.Load<Sprite>(iconPath);
                SetSprite(sprite);
            }
        }

        public SearchFilterButton(string name, string text, string slug, string icon = null): this()
        {
            Name = name;
            Slug = slug;
            label.text = text;
            SetIcon(icon);
        }

        public SearchFilterButton(string name, string text, string slug, Sprite sprite) : this()
        {
            Name = name;
            Slug = slug;
            label.text = text;
            icon.SetDisplay(sprite != null);
            icon.sprite = sprite;
        }
    }
}
