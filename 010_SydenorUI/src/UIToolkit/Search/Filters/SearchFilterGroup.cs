/*
 * Base class for groups of filter chips. It creates buttons, keeps them in Buttons, and forwards
 * each button's SelectionChanged to the ButtonChecked callback, so the owner learns which slug was
 * toggled. The tag-based constructor builds one button per tag in a SearchTagGroup. The default
 * UpdateButtons selects a button when its slug appears in the filter state's SelectedTags, and
 * derived groups override it for range filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Search;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class SearchFilterGroup
    {
        protected SearchTagGroup data;

        public System.Action<string, bool> ButtonChecked { get; set; }
        public System.Action               ButtonsRefreshed { get; set; }

        protected string Slug { get; set; }

        public List<SearchFilterButton> PossibleButtons { get; protected set; }
        public List<SearchFilterButton> Buttons { get; } = new();

        private readonly bool autoLoadIcons;

        public SearchFilterGroup(bool autoIcons = false)
        {
            this.autoLoadIcons = autoIcons;

            PossibleButtons = new List<SearchFilterButton>();
        }

        public SearchFilterGroup(SearchTagGroup data, bool autoIcons = false)
        {
            this.data = data;
            this.autoLoadIcons = autoIcons;

            PossibleButtons = new List<SearchFilterButton>();

            // The tag name serves as both button name and label, and the tag slug as the button
            // slug. Each button lands in both Buttons and PossibleButtons.
            foreach (var filter in data.Tags)
            {
                SearchFilterButton filterButton = AddButton(filter.Name, filter.Name, filter.Slug, null, autoLoadIcons);
                PossibleButtons.Add(filterButton);
            }
        }

        public virtual void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            foreach (SearchFilterButton button in Buttons)
            {
                bool isSelected = filterState.SelectedTags.Any(x => x == button.Slug);

                // With showOnlyCheckedTags set, only selected buttons stay visible; otherwise all
                // buttons are shown.
                button.SetDisplay(!showOnlyCheckedTags || isSelected);
                button.Selected = isSelected;
            }
        }

        protected SearchFilterButton AddButton(string name, string text, string slug, string icon = null, bool autoLoadIcons = false)
        {
            var button = AddButton(new SearchFilterButton(name, text, slug, icon));

            // Auto icons apply only when no explicit icon path was given. A missing resource
            // yields a null sprite, which hides the icon.
            if (autoLoadIcons && string.IsNullOrEmpty(icon))
            {
                button.SetSprite(TryGetAutoIcon(slug));
            }

            return button;
        }

        protected SearchFilterButton AddButton(string name, string text, string slug, Sprite sprite)
        {
            return AddButton(new SearchFilterButton(name, text, slug, sprite));
        }

        /// <summary>
        /// Every added button starts unselected unless asked otherwise, and it is subscribed to
        /// OnButtonClicked before being stored.
        /// </summary>
        protected T AddButton<T>(T button, bool selected = false) where T: SearchFilterButton
        {
            button.Selected = selected;
            button.SelectionChanged += OnButtonClicked;
            Buttons.Add(button);

            return button;
        }

        private void OnButtonClicked(string slug, bool state)
        {
            ButtonChecked?.Invoke( slug, state);
        }

        private Sprite TryGetAutoIcon(string filterTag)
        {
            if (string.IsNullOrEmpty(filterTag))
                return null;

            // The lookup uses the slug as the file name under a fixed Resources folder, so slug
            // "x" loads "Images/Design3/Filtering/TagIcons/x".
            return Resources.Load<Sprite>($"Images/Design3/Filtering/TagIcons/{filterTag}");
        }
    }
}
