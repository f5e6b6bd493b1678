/*
 * Lays out filter tags as wrapping rows of buttons under an optional title. It collapses to two
 * rows with a "+ N" button until the user expands it or a hidden tag is selected. Buttons come
 * from the AddButton overloads, each wired to forward selection changes and request relayout, and
 * layout runs only when NeedsLayoutChildren is set. A disabled state swaps the buttons for a
 * notice label. GetBorderNodes and Navigation expose the visible buttons to an enclosing panel's
 * controller navigation, and NeedsNavigationUpdate tells the owner when that set changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MPCommon.Messages;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Search.FilterPanel
{
    public class TagListView : UIRect, IFilterSection
    {
        /// <summary>
        /// Number of rows shown before the remaining tags collapse into the more button.
        /// </summary>
        private const int CompactViewCount = 2;

        private readonly List<FilterButtonExtraCrossView> buttons = new List<FilterButtonExtraCrossView>();
        /// <summary>
        /// Buttons on the last row reached by ComputeVisibleButtons; Navigation links them downward
        /// to the next section.
        /// </summary>
        private readonly List<SimpleButton> lastLine = new List<SimpleButton>();
        
        public System.Action NeedsNavigationUpdate { get; set; }

        /// <summary>
        /// Returns a copy, so callers cannot change the internal list; Count makes a copy too.
        /// </summary>
        public List<FilterButtonExtraCrossView> Buttons => buttons.ToList();
        public int Count => Buttons.Count;

        private UILabel title;
        private UIImageLabel disableLabel;

        public bool ShowTitle
        {
            // False until SetTitle has created the title, and the setter is ignored before then.
            get => title != null && title.Active;
            set
            {
                if (title == null) return;
                title.Active = value;
                NeedsLayoutChildren = true;
            }
        }

        private bool disable;

        public bool Disable
        {
            get => disableLabel != null && disable;
            set
            {
                // Ignored without a label or when the value is unchanged, so repeated sets cause
                // no relayout; the getter likewise reports false while no label exists.
                if (disableLabel == null || disable == value) return;
                disable = value;
                NeedsLayoutChildren = true;
            }
        }

        public Action<FilterButtonExtraCrossView> SelectionChanged;

        protected override void Initialize()
        {
            base.Initialize();
            
            // The list is laid out only when flagged, and it stays hidden until the first button
            // is added.
            LayoutChildrenMode = LayoutChildrenModeType.IfNeeded;
            Active = false;
        }

        protected void SetTitle(string titleText)
        {
            if (title == null)
            {
                title = LabelFactory.Design3.Create(transform, "title", LabelStyles.Text24Bold,
                    Consts.Colors.Design3.Text.Muted);
                title.OverflowMode = TMPro.TextOverflowModes.Ellipsis;
            }

            title.Text = titleText;
            title.TrimSize();

            // Resets expansion: the list shows all tags only if some tag is already selected.
            showAll = IsAnySelected;
            NeedsLayoutChildren = true;
        }

        private bool IsAnySelected => buttons.Any(b => b.Selected);

        public void ClearSelection()
        {
            buttons.ForEach(button => button.Selected = false);
            NeedsLayoutChildren = true;
        }

        public void SetDisableLabel(string text)
        {
            // Each call creates a new label, which stays hidden until a layout pass runs with
            // Disable set.
            disableLabel = SectionView.CreateNoticeLabel(transform, "disableLabel", text);
            disableLabel.Active = false;
        }

        protected void AddButton(string text, string slug, bool selected = false, Sprite icon = null)
        {
            // The slug names the GameObject, so tags get distinct names as long as their slugs
            // differ.
            var button = AddButton<FilterButtonExtraCrossView>($"button_{slug}", selected);
            button.Set(text, icon, slug);
            button.SetPreferredSize();
        }

        public void AddButton(CountryIso3166 country, bool selected = false)
        {
            var button = AddButton<CountryFilterButtonExtraCrossView>($"button_{country.TwoLetterCode}", selected);
            button.Set(country);
            button.SetPreferredSize();
        }

        public void AddButton(Backend.User.Model.IPublicUserProfile author, bool selected = false)
        {
            var button = AddButton<AuthorFilterButtonExtraCrossView>($"button_{author.Username}", selected);
            button.Set(author);
            button.SetPreferredSize();
        }

        private T AddButton<T>(string goName, bool selected) where T : FilterButtonExtraCrossView
        {
            // Created under this list, tagged for analytics and given its initial state before
            // being registered.
            var button = Create<T>(transform, goName);
            button.AddAddressableFilterButtonAnalytics();
            button.Selected = selected;
            AddButton(button);
                
            return button;
        }

        public void AddButton(FilterButtonExtraCrossView button)
        {
            button.Parent = transform;
            // Replaces any handler already on the button: the list's SelectionChanged receives the
            // button itself, then both the button and the list are laid out again.
            button.SelectionChanged = _ =>
            {
                SelectionChanged?.Invoke(button);
                button.LayoutChildrenIfNeeded();
                NeedsLayoutChildren = true;
            };
            buttons.Add(button);

            // Adding any button makes the list visible again.
            Active = true;
            NeedsLayoutChildren = true;
        }

        public void RemoveButton(FilterButtonExtraCrossView button, bool destroy = true)
        {
            buttons.Remove(button);

            // Passing false leaves the GameObject alive, so the caller keeps the button.
            if (destroy) 
                Destroy(button.gameObject);

            // Emptying the list hides it and tells the owner that its navigation nodes are gone.
            if (Count == 0)
            {
                Active = false;
                NeedsNavigationUpdate?.Invoke();
            }

            NeedsLayoutChildren = true;
        }

        public void ClearButtons()
        {
            buttons.ForEach(button => Destroy(button.gameObject));
            buttons.Clear();

            if (moreButton != null)
            {       
                moreButton.Active = false;
            }

            // Lays out at once while still active, then hides the list; showAll is left as it was.
            LayoutChildren();
            Active = false;
        }

        private bool showAll;
        private SimpleButton moreButton;

        private SimpleButton GetMoreButton(int value)
        {
            if (moreButton == null)
            {
                // Created once and reused; a click expands the list until SetTitle resets showAll,
                // and the button hides itself.
                moreButton = ButtonFactory.Design3.Create(
                    parent: transform,
                    name: "moreButton",
                    style: ButtonStyles.Selectable.Off,
                    analytics: true,
                    action: () =>
                    {
                        showAll = true;
                        moreButton.Active = false;
                        NeedsLayoutChildren = true;
                    });
            }

            // Shows the number of hidden tags, for example "+ 2" when two are collapsed.
            moreButton.Text = $"+ {value}";
            moreButton.SetPreferredSize();
            moreButton.Active = true;

            return moreButton;
        }

        /// <summary>
        /// Simulates the row wrapping of LayoutChildren, with 16-unit gaps, to find the index of
        /// the first tag to hide, or the button count when all fit. From the second row on, it
        /// stops at a tag that cannot share the row with its successor, and that tag's slot goes to
        /// the more button.
        /// </summary>
        private int ComputeVisibleButtons()
        {
            var w = 0.0f;
            var lines = 1;
            lastLine.Clear();
            for (var i = 0; i < buttons.Count; i++)
            {
                var button = buttons[i];
                // Wraps when the tag plus a gap no longer fits on the row.
                if (w + button.Width + 16 > Width)
                {
                    w = 0;
                    lines++;
                    lastLine.Clear();
                }
                else if (w > 0)
                    w += 16;

                lastLine.Add(button);

                // Trace with width 300 and five tags 100 wide: tags 0 and 1 fill row one, and tag
                // 2 wraps to row two. At tag 3 the row would need 116 + 100 + 100 + 32 = 348 >
                // 300, so 3 is returned; tags 0 to 2 show and the more button reads "+ 2".
                if (i < buttons.Count - 1 && lines >= TagListView.CompactViewCount
                                          && w + button.Width
                                          + buttons[i + 1].Width + 32 > Width
                                          && !showAll)
                    return i;

                w += button.Width;
            }

            return buttons.Count;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (title != null)
            {
                // The title spans the full width before anything is placed under it.
                title.Width = Width;
            }

            float w = 0, h;

            if (disable)
            {
                // Without a label, the disabled state changes nothing beyond the title width.
                if (disableLabel == null)
                    return;

                disableLabel.Active = true;

                // Placed 24 units below the title, or at the top when there is none, and no wider
                // than the list.
                disableLabel.Position = new Vector2(0, title != null ? title.Bottom + 24 : 0);
                
                disableLabel.Width = Mathf.Min(disableLabel.Width, Width);
                
                Height = disableLabel.Bottom;

                // Tags are hidden rather than removed, so clearing Disable brings them back at the
                // next layout.
                buttons.ForEach(b => b.Active = false);
                NeedsNavigationUpdate?.Invoke();
                
                return;
            }

            if (disableLabel != null)
                disableLabel.Active = false;

            // Rows start 24 units below the title.
            h = title != null ? title.Bottom + 24 : 0;

            var n = ComputeVisibleButtons();

            if (n < buttons.Count) // not all buttons shown - test that no next selected button is not hidden
            {
                if (buttons.GetRange(n, buttons.Count - n).Any(b => b.Selected))
                    showAll = true;
            }

            // showAll, whether set just above, by the more button or by SetTitle, overrides the
            // collapse.
            if (showAll) n = buttons.Count;

            var visibleNodes = buttons.GetRange(0, n).Select(b => (UIRect)b).ToList();
            // The more button takes the slot after the last visible tag; when everything is shown
            // it is hidden.
            if (n < buttons.Count)
                visibleNodes.Add(GetMoreButton(buttons.Count - n));
            else if (moreButton != null)
                moreButton.Active = false;

            // Hidden tags are deactivated, so GetNodes leaves them out of navigation.
            for (var i = 0; i < buttons.Count; i++)
                buttons[i].Active = i < n;

            UIRect last = null;
            foreach (var b in visibleNodes)
            {
                last = b;
                // Same wrap rule as ComputeVisibleButtons; a wrapped row starts 16 units lower,
                // using the height of the element that wraps.
                if (w + last.Width + 16 > Width)
                {
                    h += last.Height + 16;
                    w = 0;
                }
                else if (w > 0) w += 16;

                last.Top = h;
                last.Left = w;
                w += last.Width;
            }

            // Height ends at the last placed element, else at the title, else 0.
            Height = last != null ? last.Bottom : title != null ? title.Bottom : 0;
            
            // Raised after every full layout, since the visible set or positions may have changed.
            NeedsNavigationUpdate?.Invoke();
        }

        private List<Node> GetNodes(UINavigation navigation)
        {
            // Only active tags, plus the more button when shown, are added to the navigation, in
            // list order.
            var nodes = buttons.Where(b => b.Active)
                .Select(button => navigation.Add(button.ButtonComponent)).ToList();
            if (moreButton != null && moreButton.Active)
                nodes.Add(navigation.Add(moreButton.ButtonComponent));
            
            return nodes;
        }

        public Node.NavBox GetBorderNodes(UINavigation navigation)
        {
            var nodes = GetNodes(navigation);
            if (nodes.Count > 0)
                return new Node.NavBox(nodes.FirstOrDefault(), nodes.FirstOrDefault(), nodes.LastOrDefault(),
                    nodes.FirstOrDefault());
            return null;
        }

        public void Navigation(UINavigation navigation, Node.NavBox neighbours, RectTransform panel, bool last)
        {
            foreach (var node in GetNodes(navigation))
            {
                // Each node's four directions are tied to the enclosing panel.
                node.Left(panel).Right(panel);
                node.Up(panel).Down(panel);
            }

            // When this is the panel's last section, the last-row tags point down to the bottom
            // neighbour, if one was given.
            if (last)
            {
                foreach (var button in lastLine)
                {
                    navigation.Add(button.ButtonComponent)?.Down(neighbours?.Bottom);
                }
            }
        }
    }
}
