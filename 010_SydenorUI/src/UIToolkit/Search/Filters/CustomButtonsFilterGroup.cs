/*
 * Holds a fixed set of caller-defined buttons, each with two predicates over filter state: one
 * decides whether it is active, the other whether it stays visible while inactive. The three
 * arrays are filled in constructor order and share indices, which UpdateButtons relies on.
 * SetNotDeselectable and SetIcons find buttons by slug after construction.
 */
using System;
using System.Linq;
using Sydenor.Backend.Search;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class CustomButtonsFilterGroup : SearchFilterGroup
    {
        /// <summary>
        /// Parallel to conditions and showWhenInactive: index i in each array comes from the same
        /// constructor tuple.
        /// </summary>
        private readonly SearchFilterButton[] buttons;
        private readonly Func<ISearchFilterData, bool>[] conditions;
        private readonly Func<ISearchFilterData, bool>[] showWhenInactive;

        public CustomButtonsFilterGroup(params (string slug, string name, Func<ISearchFilterData, bool> isActiveCondition, Func<ISearchFilterData, bool> showWhenInactive)[] buttons)
        {
            if (buttons == null || buttons.Length == 0)
            {
                throw new ArgumentException("At least one button must be provided.", nameof(buttons));
            }

            conditions = buttons.Select(b => b.isActiveCondition).ToArray();
            showWhenInactive = buttons.Select(b => b.showWhenInactive).ToArray();
            // The slug is passed twice and no icon is set here; SetIcons can add one later.
            this.buttons = buttons.Select(b => AddButton(b.slug, b.name, b.slug, icon: null)).ToArray();
            PossibleButtons = this.buttons.ToList();
        }

        /// <summary>
        /// Marks a button as not deselectable.
        /// </summary>
        public void SetNotDeselectable(string slug)
        {
            var button = buttons.FirstOrDefault(x => x.Slug == slug);
            if (button != null)
            {
                button.Deselectable = false;
            }
        }

        /// <summary>
        /// Buttons whose slug is not a key keep their current icon, and keys that match no button
        /// are ignored.
        /// </summary>
        public void SetIcons(System.Collections.Generic.Dictionary<string, string> paths)
        {
            foreach (var button in buttons)
            {
                if (paths.TryGetValue(button.Slug, out var path))
                {
                    button.SetIcon(path);
                }
            }
        }

        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            for (var i = 0; i < buttons.Length; i++)
            {
                var isActive = conditions[i](filterState);
                buttons[i].Selected = isActive;
                // && binds tighter than ||, so an active button is always shown. An inactive
                // button is shown only when its showWhenInactive predicate is true and
                // showOnlyCheckedTags is false.
                buttons[i].SetDisplay(isActive || showWhenInactive[i](filterState) && !showOnlyCheckedTags);
            }
        }
    }
}
