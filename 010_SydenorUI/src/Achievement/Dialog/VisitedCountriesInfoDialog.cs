/*
 * Shows a size-capped dialog with a scrollable grid of countries that marks the ones the user has
 * visited. A controller attached in Awake loads the list and drives the dialog through
 * ToggleLoadingView, ToggleErrorView and SetData. SetData turns country codes into translated
 * names, sorts them and rebuilds one item view per country. LayoutChildren packs the items into as
 * many fixed-width columns as fit the scroll view. UpdateNavigation links the same column count
 * into a navigation grid above the close button, or links only the retry and close buttons while
 * the error overlay is up.
 */
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.ContainerViews;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Views;
using PeldaRia.UI;
using PeldaRia.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Achievement.Dialog
{
    public class VisitedCountriesInfoDialog : Design3Dialog
    {
        /// <summary>
        /// Item views in display order. Layout, navigation and clearing all walk this list, so it
        /// has to match the children of the scroll content.
        /// </summary>
        private readonly List<CountryItemView> countryItemViews = new List<CountryItemView>();

        private SimpleButton closeButton;
        private Common.LoadingView loadingView;
        private UIScrollView scrollView;
        private ErrorScreenOverlayView errorView;

        /// <summary>
        /// The last navigation passed to UpdateNavigation, kept so ToggleErrorView can rebuild it.
        /// It stays null until the first call, and until then those rebuilds return at once.
        /// </summary>
        private UINavigation dialogNavigation;

        /// <summary>
        /// Upper bound on the dialog size; smaller parents shrink the dialog below it in
        /// SetPreferredSize.
        /// </summary>
        private static readonly Vector2 MaxSize = new Vector2(1172, 872);

        private VisitedCountriesInfoDialogController controller;

        protected override void Awake()
        {
            base.Awake();
            // The controller finds this dialog with GetComponent in its own Awake and starts the
            // first load in its Start.
            controller = AddComponent<VisitedCountriesInfoDialogController>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            SetTitle(I18n.Get("VisitedCountriesInfoDialogTitle"));

            closeButton = AddCancelButton(I18n.Get("VisitedCountriesCloseButton"));
            ButtonFactory.Design3.Style(closeButton, ButtonStyles.Accent.Large);

            scrollView = ListViewFactory.Create(transform);
            scrollView.name = nameof(scrollView);
            Destroy(scrollView.VerticalScrollBar.gameObject);

            // Both overlays are children of the scroll view, so their positions in LayoutChildren
            // are in the scroll view's local space.
            loadingView = UIRect.Create<Common.LoadingView>(scrollView.transform, nameof(loadingView));
            loadingView.BackgroundColor = Colors.Red;

            errorView = UIRect.Create<ErrorScreenOverlayView>(scrollView.transform, nameof(errorView));
            // Retry reruns the controller's load, which hides this overlay and shows the loading
            // view again before fetching.
            errorView.Retry = () => controller.LoadCountries();
        }

        public void ToggleLoadingView(bool show)
        {
            loadingView.Active = show;
        }

        public void ToggleErrorView(bool show)
        {
            errorView.Active = show;
            // Visibility of the retry button changes which nodes are reachable, so navigation is
            // rebuilt each time the overlay is toggled.
            UpdateNavigation(dialogNavigation);
        }

        public void SetData(List<AchievementCountry> countries)
        {
            ToggleLoadingView(false);

            // A null or empty result is treated as a failure: the error overlay is shown and any
            // existing item views are left in place.
            if (countries.IsNullOrEmpty())
            {
                ToggleErrorView(true);
                return;
            }

            // Old views are destroyed first, so a reload after retry does not duplicate rows.
            if (!countryItemViews.IsNullOrEmpty())
            {
                ClearCountryViews();
            }

            var translatedCountriesSorted = new List<(string name, bool visitedByTheUser)>();

            foreach (var country in countries)
            {
                // Codes are matched against the two-letter codes of the ISO 3166 table. Entries
                // without a match are dropped silently, so the grid can hold fewer items than the
                // countries passed in.
                var iso = MPCommon.Messages.CountryIso3166.Countries.FirstOrDefault(c => c.TwoLetterCode == country.Code);

                if (iso != null)
                {
                    translatedCountriesSorted.Add((iso.Translate(), country.VisitedByTheUser));
                }
            }

            // Sorting happens on the translated names, so the order follows the display language;
            // OrderBy is stable, so equal names keep their input order.
            foreach (var (name, visitedByTheUser) in translatedCountriesSorted.OrderBy(c => c.name))
            {
                CreateCountryView(name, visitedByTheUser);
            }

            // Hiding the error view also rebuilds navigation, which now finds the new item views.
            ToggleErrorView(false);
            NeedsLayoutChildren = true;
        }

        private void CreateCountryView(string name, bool visitedByTheUser)
        {
            var countryItemView = UIRect.Create<CountryItemView>(scrollView.Content.transform);
            countryItemView.name = $"CountryItemView_{name}";

            countryItemView.Set(name, visitedByTheUser);

            countryItemViews.Add(countryItemView);
        }

        private void ClearCountryViews()
        {
            foreach (var countryView in countryItemViews)
            {
                Destroy(countryView.gameObject);
            }

            countryItemViews.Clear();
        }

        public override void SetPreferredSize()
        {
            var screenSize = ParentSize;

            // With a 1100-wide parent and Insets.leftRight of 40, the width becomes min(1172, 1100
            // - 80) = 1020; on large screens the cap of 1172 wins.
            Width = Mathf.Min(MaxSize.x, screenSize.x - 2 * Insets.leftRight);
            Height = Mathf.Min(MaxSize.y, screenSize.y - 2 * Insets.topBottom);

            NeedsLayoutChildren = true;
        }

        private int GetGridColumns()
        {
            // A 1000-wide scroll view gives floor(1000 / 332) = 3 columns; anything narrower than
            // 332 still gets 1. Layout and navigation both call this, so their rows line up.
            return Mathf.Max(1, Mathf.FloorToInt(scrollView.Width / CountryItemView.ViewWidth));
        }

        public override void UpdateNavigation(Common.Navigation.UINavigation navigation)
        {
            // A null navigation returns before being stored, so any earlier navigation is kept.
            if (navigation == null)
            {
                return;
            }

            dialogNavigation = navigation;
            // The graph is rebuilt from scratch on every call, so no stale nodes survive a change
            // of state.
            dialogNavigation.Deselect();
            dialogNavigation.Clear();

            var closeButtonNode = dialogNavigation.Add(closeButton.ButtonComponent);

            // In the error state only the retry and close buttons are linked, and retry becomes
            // the default selection.
            if (errorView.Active)
            {
                var errorViewNode = dialogNavigation.Add(errorView.ButtonComponent);

                errorViewNode.Down(closeButtonNode);
                closeButtonNode.Up(errorViewNode);

                dialogNavigation.Default = errorViewNode;
                dialogNavigation.UpdateTopology();

                return;
            }

            // While nothing is loaded, only the close button node has been registered.
            if (countryItemViews.IsNullOrEmpty())
            {
                return;
            }

            List<Node> nodes = new List<Node>();
            countryItemViews.ForEach(cv => nodes.Add(dialogNavigation.Add(cv.SelectableComponent)));

            // Links the item nodes into a grid with the same column count as the layout, and
            // passes the close button node as one of the grid's outside neighbours.
            Common.Navigation.NavigationNodesFactory.CreateGridNavigation(nodes, GetGridColumns(), null, null,
                closeButtonNode, null);

            // Moving up from the close button lands on the first item, the alphabetically first
            // country.
            closeButtonNode.Up(nodes.FirstOrDefault());

            dialogNavigation.Default = closeButtonNode;
            dialogNavigation.UpdateTopology();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The list starts 40 units below the title label's bottom edge.
            var scrollViewDistanceFromTop = titleLabel.Bottom + 40f;

            scrollView.Width = Width - Insets.leftRight;
            // The remaining height after the title gap, the close button and the top and bottom
            // insets.
            scrollView.Height = Height - scrollViewDistanceFromTop - closeButton.Height - Insets.top - Insets.bottom;
            scrollView.Top = scrollViewDistanceFromTop;
            scrollView.CenterX = Width / 2f;

            // Placed at the middle of the scroll view's local space so the loading indicator shows
            // in the list area.
            loadingView.Position = scrollView.Size / 2f;

            errorView.Size = scrollView.Size;
            errorView.Center = scrollView.Size / 2f;

            if (countryItemViews.IsNullOrEmpty())
            {
                return;
            }

            // Each item is sized to 332 x 32 before the grid pass, so the grid works with final
            // sizes.
            countryItemViews.ForEach(cv => cv.SetPrefferredSize());

            const float itemSpacing = 4;
            const float rowSpacing = 48f;
            var columns = GetGridColumns();
            // Items go 4 apart within a row, and rows sit 48 apart.
            GridLayout.LayoutGroup(countryItemViews, Vector2.zero, itemSpacing, rowSpacing, columns);

            // The last item in the list is in the bottom row, so its bottom plus the spacing gives
            // the scrollable content height.
            scrollView.Content.Height = countryItemViews.Last().Bottom + itemSpacing;
            scrollView.Content.Position = scrollView.Viewport.Position;
        }

        /// <summary>
        /// One row of the grid: a check icon and a country name, colored by whether the user
        /// visited it.
        /// </summary>
        private class CountryItemView : UIRect
        {
            public UnityEngine.UI.Selectable SelectableComponent { get; private set; }

            public const float ViewWidth = 332f;
            public const float ViewHeight = 32f;

            private const float IconSize = 24f;

            private UIImage visitedIcon;
            private UILabel titleLabel;

            protected override void Initialize()
            {
                base.Initialize();

                visitedIcon = UIRect.Create<UIImage>(transform, "visitedIcon");
                visitedIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-yes");
                visitedIcon.Size = new Vector2(IconSize, IconSize);

                titleLabel = LabelFactory.Design3.Create(transform, "titleLabel",
                    LabelStyles.Text24, Colors.Design3.Text.Default);
                titleLabel.OverflowMode = TMPro.TextOverflowModes.Ellipsis;

                // The Selectable gives each row a component that UpdateNavigation can register as
                // a node.
                SelectableComponent = AddComponent<Selectable>();
            }

            public void Set(string title, bool visited)
            {
                titleLabel.Text = title;

                visitedIcon.Active = visited;

                // Visited countries show the icon and use the positive color for both label and
                // icon; others hide the icon and use the default text color.
                var color = visited ? Colors.Design3.Text.Positive : Colors.Design3.Text.Default;

                titleLabel.Color = color;
                visitedIcon.Color = color;
            }

            public void SetPrefferredSize()
            {
                Size = new Vector2(ViewWidth, ViewHeight);
                NeedsLayoutChildren = true;
            }

            protected override void LayoutChildren()
            {
                base.LayoutChildren();

                titleLabel.TrimSize();

                visitedIcon.Left = 0;
                visitedIcon.CenterY = Height / 2f;

                // The label starts ViewHeight (32) from the left, leaving room for the 24-wide
                // icon; at a width of 332 the label gets 300 and overflow is cut with an ellipsis.
                var iconWidth = ViewHeight;

                titleLabel.Size = new Vector2(Width - iconWidth, Height);
                titleLabel.Left = iconWidth;
                titleLabel.CenterY = Height / 2f;
            }
        }
    }
}
