/*
 * A horizontally scrolling bar that lays out the buttons of several filter groups in one row, with
 * a thin separator after each non-empty group. Set stores the filter state and, on its first call
 * only, builds the groups and connects their callbacks to this view. UpdateState then asks every
 * group to rebuild and collects their active buttons. When a button is toggled, the abstract
 * UpdateFilter turns it into a new filter state; the bar is redrawn from that state and the state
 * is passed to FilterChanged. The same collected buttons also drive controller navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Search;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Navigation;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.Common.Search
{
    public abstract class BaseFilterBarView : UIScrollView
    {
        protected readonly List<FilterBarButtonGroup> filterButtonGroups = new();
        /// <summary>
        /// Separators are pooled by index and reused across updates; they are hidden but never
        /// destroyed.
        /// </summary>
        private readonly List<UIRect> separators = new();
        private readonly List<SearchFilterButtonView> activeButtons = new();
        /// <summary>
        /// Row order used by LayoutChildren: each group's buttons, followed by that group's
        /// separator.
        /// </summary>
        private readonly List<UIRect> sortedElements = new();
        protected ISearchFilterData filterState;
        private bool showOnlyCheckedTags;

        public Action<ISearchFilterData> FilterChanged;

        public void Set(IReadOnlyList<FilterTagGroup> data, ISearchFilterData filter, bool showOnlyChecked = false)
        {
            filterState = filter;
            // This is an OR-assignment, so a later call with false does not clear a true flag;
            // only UpdateState clears it, when nothing would be shown.
            showOnlyCheckedTags |= showOnlyChecked;
            // Groups and their callbacks are wired only on the first Set; later calls with other
            // tag data keep the existing groups.
            if (filterButtonGroups.Count <= 0)
            {
                Populate(data);
                foreach (var filterButtonGroup in filterButtonGroups)
                {
                    filterButtonGroup.ButtonChecked = ButtonStateChanged;
                    filterButtonGroup.ButtonParent = Content.transform;
                    filterButtonGroup.ButtonsRefreshed = UpdateState;
                }
            }
            UpdateState();
        }

        protected virtual void Populate(IReadOnlyList<FilterTagGroup> data)
        {
            data.ForEach(x =>
                filterButtonGroups.Add(new SimpleFilterBarButtonGroup(x)));
        }

        protected override void Initialize()
        {
            base.Initialize();
            Vertical = false;
            UnityEngine.Object.Destroy(HorizontalScrollBar.gameObject);
        }

        private void UpdateState()
        {
            // Unity's overloaded equality treats a destroyed component as null, so a late
            // ButtonsRefreshed callback does nothing on a destroyed bar.
            if (this == null)
            {
                return;
            }
            var i = 0;
            separators.ForEach(x => { x.Active = false; });
            activeButtons.Clear();
            sortedElements.Clear();
            filterButtonGroups.ForEach(x => x.UpdateButtons(filterState, showOnlyCheckedTags));
            foreach (var filterGroup in filterButtonGroups)
            {
                var buttons = filterGroup.Buttons;
                if (buttons.Count == 0)
                {
                    continue;
                }
                buttons.ForEach(x => x.SetPreferredSize());
                activeButtons.AddRange(buttons);
                sortedElements.AddRange(buttons);
                // The pool grows on demand; for example, with three non-empty groups and two
                // pooled separators, separator-2 is created here.
                if (i >= separators.Count)
                {
                    separators.Add(AddSeparator($"separator-{i}", Content.transform));
                }
                var separator = separators[i++];
                separator.Active = true;
                sortedElements.Add(separator);
            }

            // If showing only checked tags leaves nothing visible, the flag is cleared and the bar
            // is rebuilt once; with the flag false, this branch cannot run again.
            if (showOnlyCheckedTags && activeButtons.Count == 0)
            {
                showOnlyCheckedTags = false;
                UpdateState();
                return;
            }

            // When the last group has buttons, the row ends with a separator, which is hidden
            // here. It stays in sortedElements, so LayoutChildren still reserves its width and
            // gap.
            var lastElement = sortedElements.LastOrDefault();
            if (lastElement != null)
            {
                if (lastElement is not SearchFilterButtonView)
                {
                    lastElement.Active = false;
                }
            }
            NeedsLayoutChildren = true;
        }


        private void ButtonStateChanged(SearchFilterButtonView button)
        {
            // The new filter is computed first, the buttons are rebuilt from it, and listeners
            // then receive that same state.
            filterState = UpdateFilter(button);
            UpdateState();
            FilterChanged?.Invoke(filterState);
        }

        private UIView AddSeparator(string goName, Transform parent)
        {
            var separator = UIRect.Create<UIView>(parent, goName);
            separator.Width = 1;
            // 72 matches the bar height set by SetPreferredHeight.
            separator.Height = 72;
            separator.BackgroundColor = Colors.Design3.NonContextual.ElectricIndigo.Default;
            return separator;
        }

        public void SetPreferredHeight()
        {
            Height = 72;
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // Places elements left to right with a 16-unit gap; for example, widths 100 and 1 give
            // lefts 0 and 116 and a content width of 133, which includes a trailing gap.
            var x = 0f;
            foreach (var element in sortedElements)
            {
                element.Top = 0;
                element.Left = x;
                x += element.Width + 16;
            }

            Content.Height = Height;
            Content.Width = x;
        }

        /// <summary>
        /// Calls navigation.Add for every active button in row order each time it runs.
        /// </summary>
        private List<Node> GetNodes(UINavigation navigation)
        {
            var nodes = new List<Node>();
            activeButtons.ForEach(button =>
            {
                nodes.Add(navigation.Add(button.ButtonComponent));
            });
            return nodes.ToList();
        }

        public Node.NavBox GetBorderNodes(UINavigation navigation)
        {
            var nodes = GetNodes(navigation);
            // With no active buttons, an empty box is returned.
            return nodes.Count > 0
                ? new Node.NavBox(nodes[0])
                : new Node.NavBox();
        }

        /// <summary>
        /// Links the buttons into a horizontal chain: the first one points left to leftNeighbour,
        /// and the last one has no right link. Up links are set only when topNeighbour is given.
        /// Down links are set only when bottomNeighbour is given, and they target bottomNode when
        /// one is supplied.
        /// </summary>
        public void Navigation(UINavigation navigation, Node leftNeighbour, RectTransform topNeighbour,
            Node bottomNode = null, RectTransform bottomNeighbour = null)
        {
            var nodes = GetNodes(navigation);
            for (var i = 0; i < nodes.Count; i++)
            {
                nodes[i].Left(i == 0 ? leftNeighbour : nodes[i - 1]);
                if (i < nodes.Count - 1)
                {
                    nodes[i].Right(nodes[i + 1]);
                }

                if (topNeighbour != null)
                {
                    nodes[i].Up(topNeighbour, 0.5f, false);
                }

                if (bottomNeighbour != null)
                {
                    if (bottomNode != null)
                    {
                        nodes[i].Down(bottomNode);
                    }
                    else
                    {
                        nodes[i].Down(bottomNeighbour, 0.5f, false);
                    }
                }
            }
        }

        /// <summary>
        /// Subclasses map the toggled button to the resulting filter state.
        /// </summary>
        protected abstract ISearchFilterData UpdateFilter(SearchFilterButtonView button);
    }
}
