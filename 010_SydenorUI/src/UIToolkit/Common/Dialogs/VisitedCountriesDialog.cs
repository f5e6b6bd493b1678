/*
 * Builds a dialog listing countries from the career manager's visited-countries data, showing one
 * of three views: loading, an error view with a retry button, or the alphabetically sorted list.
 * The constructor wires the buttons, the scroll fades and the panel attach hooks, then starts the
 * first load. LoadCountries shows the loading view, awaits the data and hands it to SetData, which
 * either shows the error view or fills the list and shows the content. Which view is displayed
 * decides what SetUpNavigation links, and while the dialog is attached to a panel the input
 * controller's Up and Down events scroll the list by a fixed step.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using MPCommon.Messages;
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.Career;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Common;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class VisitedCountriesDialog : UitkDialog
    {
        /// <summary>
        /// Amount added to or subtracted from the vertical scroll offset per Up or Down input; from
        /// an offset of 300, one Down gives 450.
        /// </summary>
        private const float NavigationScrollStep = 150f;

        private readonly VisualElement content;
        private readonly ScrollView scrollView;
        private readonly VisualElement topFade;
        private readonly VisualElement bottomFade;
        private readonly VisualElement errorView;
        private readonly VisualElement loadingView;
        private readonly Button tryAgainButton;
        private readonly Button closeButton;
        private readonly VisualElement countriesList;
        private readonly CareerManager careerManager;

        public override VisualElement Root { get; }

        public VisitedCountriesDialog()
        {
            careerManager = IoC.Get<CareerManager>();

            Root = UitkScreensManager.Instance.GetDialogAsset<VisitedCountriesDialog>().Instantiate();

            content = Root.AssertQ("dynamic-content");
            errorView = Root.AssertQ("dynamic-error-view");
            loadingView = Root.AssertQ("dynamic-loading");
            // The retry button is looked up inside the error view, so it sits in the part of the
            // dialog shown only after a failed or empty load.
            tryAgainButton = errorView.AssertQ<Button>();
            countriesList = content.AssertQ("CountriesList");

            closeButton = Root.AssertQ<Button>("DialogCloseButton");
            closeButton.Clicked(Close);
            tryAgainButton.Clicked(LoadCountries);

            scrollView = Root.Q<ScrollView>();
            topFade = Root.AssertQ("TopFade");
            bottomFade = Root.AssertQ("BottomFade");
            // Fades are refreshed both on scroll and when the content's layout changes, because a
            // new list size can move the scroller's highValue without any scrolling.
            scrollView.verticalScroller.valueChanged += _ => UpdateFade();
            content.RegisterCallback<GeometryChangedEvent>(_ => UpdateFade());

            // Input subscriptions follow panel attachment rather than the constructor, so the
            // handlers are removed whenever the dialog leaves the panel and added again if it
            // returns.
            Root.RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
            Root.RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);

            if (Platform.IsDesktop)
            {
                scrollView?.AddManipulator(new MouseScrollManipulator());
            }

            LoadCountries();
        }

        public override void OnEscape()
        {
            Close();
        }

        /// <summary>
        /// Also the retry handler, so each call first switches back to the loading view.
        /// </summary>
        public async void LoadCountries()
        {
            ShowLoading();

            var countries = await careerManager.LoadUserVisitedCountriesAsync();
            // If the dialog left its panel during the await, the result is dropped instead of
            // building elements into a detached tree.
            if (Root.panel == null)
            {
                return;
            }

            SetData(countries);
        }

        private void UpdateFade()
        {
            // The 3-unit margin hides a fade near each end: with highValue 500, a value of 2 hides
            // the top fade, and a value of 498 hides the bottom one because 498 is not below 497.
            topFade.EnableInClassList("visible", scrollView.verticalScroller.value > 3f);
            bottomFade.EnableInClassList("visible", scrollView.verticalScroller.value < scrollView.verticalScroller.highValue - 3f);
        }

        private void SetData(List<AchievementCountry> countries)
        {
            // A null or empty result is treated like a failed load and shows the retry view.
            if (countries.IsNullOrEmpty())
            {
                ShowError();
                return;
            }

            countriesList.Clear();
            var countryNames = new List<(string name, bool visited)>();
            foreach (var country in countries)
            {
                // Codes with no matching entry in the country table are skipped rather than shown
                // raw.
                var countryNameIso3166 = CountryIso3166.Countries.FirstOrDefault(c => c.TwoLetterCode == country.Code);
                if (countryNameIso3166 != null)
                {
                    countryNames.Add((countryNameIso3166.Translate(), country.VisitedByTheUser));
                }
            }

            // Sorting uses the translated names, so the order follows the displayed language, not
            // the codes.
            foreach (var countryName in countryNames.OrderBy(c => c.name))
            {
                CreateCountryItem(countryName.name, countryName.visited);
            }

            countriesList.DeactivateChildrenPicking(false);

            ShowContent();
        }

        private void CreateCountryItem(string name, bool visited)
        {
            var item = new VisualElement { name = "CountryItem" };
            item.AddToClassList("country-item");
            // The visited class is the only thing that differs between visited and unvisited
            // items; the stylesheet does the rest.
            item.EnableInClassList("visited", visited);
            var icon = new VisualElement { name = "Icon" };
            icon.AddToClassList("country-item__icon");
            var label = new Label(name) { name = "Label" };
            label.AddToClassList("country-item__label");
            item.Add(icon);
            item.Add(label);
            countriesList.Add(item);
        }

        private void ShowError()
        {
            content.SetDisplay(false);
            errorView.SetDisplay(true);
            loadingView.SetDisplay(false);
            ReScan();
        }

        private void ShowLoading()
        {
            content.SetDisplay(false);
            errorView.SetDisplay(false);
            loadingView.SetDisplay(true);
            ReScan();
        }

        private void ShowContent()
        {
            content.SetDisplay(true);
            errorView.SetDisplay(false);
            loadingView.SetDisplay(false);
            ReScan();
        }

        /// <summary>
        /// While loading, no navigation is set up; in the error view the retry and close buttons
        /// link vertically, with retry as the default; otherwise the close button is the only
        /// target.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            if (loadingView.GetDisplay())
            {
                return;
            }

            if (errorView.GetDisplay())
            {
                tryAgainButton.Navigation(navigation).Down(closeButton);
                closeButton.Navigation(navigation).Up(tryAgainButton);
                Navigation.Default = tryAgainButton;
                return;
            }

            closeButton.Navigation(navigation);
            Navigation.Default = closeButton;
        }

        private void ScrollDown()
        {
            scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, scrollView.scrollOffset.y + NavigationScrollStep);
        }

        private void ScrollUp()
        {
            scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, scrollView.scrollOffset.y - NavigationScrollStep);
        }

        private void OnDetachFromPanel(DetachFromPanelEvent _)
        {
            InputController.Instance.Down -= ScrollDown;
            InputController.Instance.Up -= ScrollUp;
        }

        private void OnAttachToPanel(AttachToPanelEvent _)
        {
            InputController.Instance.Down += ScrollDown;
            InputController.Instance.Up += ScrollUp;
        }
    }
}
