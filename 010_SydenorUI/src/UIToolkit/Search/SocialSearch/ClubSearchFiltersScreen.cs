/*
 * Presents the club search filter panel and keeps its buttons in step with a SocialSearchFilter
 * held by the controller. The filter covers a country, watts-per-kg bands, riding-time bands,
 * member access and club focus. Each button handler sets its own visual state, then assigns back
 * the result of a With... call on controller.Filter. Typing in the country field sends the text to
 * the controller, and results come back through CountrySearchResults, which caches them and
 * rebuilds the country buttons. Init seeds the filter and syncs every button. Apply closes the
 * panel and hands the filter to FilterApplied, Clear resets it in place, and SetUpNavigation
 * chains the sections top to bottom for directional movement.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Sydenor.Backend.Social.Search.Model;

using UnityEngine;
using UnityEngine.UIElements;

using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Search.Filters;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.Common.ScreenSystem;

using static Sydenor.UI.UIToolkit.Search.Filters.SearchFilterButton;
using static Sydenor.Backend.Translation.I18n;

using PeldaRia.Utils;

using MPCommon.Messages;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.UI.UIToolkit.Search.SocialSearch {

    /// <summary>
    /// Overlay screen (Awake sets IsOverlayScreen) whose controller is a component added to the
    /// same GameObject by CreateController.
    /// </summary>
    public class ClubSearchFiltersScreen : UitkScreen, IScaling<DashboardScaling> {

        #region Constants

        /// <summary>
        /// Limit on visible country result items, counting the expand button. With 6 unselected
        /// results, 6 &gt; 4, so Skip(3) hides 3 buttons and the expand button reads "+3" (6 - 4 +
        /// 1), leaving 3 countries plus the expand button on screen.
        /// </summary>
        private const int MaxCountriesToShow = 4;

        #endregion

        #region Overriden properties from Uitk Screen

        public override string AnalyticName => "club-search-filters";

        protected override bool ApplySafeRightOffset => true;

        #endregion

        #region Visual elements

        private Button closeButton;
        private Button applyButton;
        private Button clearButton;

        private TextFieldContainer countryField;
        private VisualElement countrySelected;
        private VisualElement countryResults;
        private Label countryNoResults;
        private Label countryMoreChars;
        private Button countryClearButton;

        private SearchFilterButton wKgAllLevels;
        private SearchFilterButton wKgLessThan2;
        private SearchFilterButton wKgBetween2And2_5;
        private SearchFilterButton wKgBetween2_5And3_25;
        private SearchFilterButton wKgMoreThan3_25;

        private SearchFilterButton ridingTimeLessThan1;
        private SearchFilterButton ridingTimeBetween1And2;
        private SearchFilterButton ridingTimeMoreThan2;

        private SearchFilterButton memberAccessRecruiting;
        private SearchFilterButton memberAccessOpenToJoin;
        private SearchFilterButton memberAccessApprovalRequired;

        private SearchFilterButton focusCasual;
        private SearchFilterButton focusRacing;
        private SearchFilterButton focusSocial;

        private ScrollView scrollView;

        #endregion

        #region Fields

        private ClubSearchFiltersController controller;
        /// <summary>
        /// Most recent search result from the controller, reused by ToggleCountry and UpdateValues
        /// so a redraw needs no new search; it stays null until the first result arrives, and
        /// UpdateCountry treats null like an empty list.
        /// </summary>
        private IReadOnlyList<CountryIso3166> lastCountrySearchResult;

        #endregion

        #region Events

        /// <summary>
        /// Raised only by the Apply button, not on each button change, and receives
        /// controller.Filter at that moment.
        /// </summary>
        public Action<SocialSearchFilter> FilterApplied { get; set; }

        /// <summary>
        /// Alias of FilterApplied: both read and write the same single delegate, so assigning
        /// either one replaces any handler set through the other.
        /// </summary>
        public Action<SocialSearchFilter> OnFilterChanged {
            get => FilterApplied;
            set => FilterApplied = value;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The controller is kept in a typed field as well as returned, because the screen's
        /// handlers call ClubSearchFiltersController members on it directly.
        /// </summary>
        protected override UitkScreenController CreateController() {
            return controller = gameObject.AddComponent<ClubSearchFiltersController>();
        }

        protected override void Awake() {
            base.Awake();
            // Set after base.Awake so the base initialisation runs first.
            IsOverlayScreen = true;
        }

        /// <summary>
        /// Looks up every element by name through AssertQ, then attaches handlers; the handlers
        /// reach controller only when invoked, not while they are being registered.
        /// </summary>
        protected override void LoadViews() {
            base.LoadViews();

            // ScrollView
            scrollView = root.AssertQ<ScrollView>();

            // Country
            VisualElement countrySection = root.AssertQ("CountrySection");
            countryField = new TextFieldContainer(countrySection.AssertQ("SearchContainer"));
            countrySelected = countrySection.AssertQ("Selected");
            countryResults = countrySection.AssertQ("Results");
            countryNoResults = countrySection.AssertQ<Label>("NoResults");
            countryMoreChars = countrySection.AssertQ<Label>("MoreChars");
            countryClearButton = countrySection.AssertQ<Button>("ClearButton");

            // Avg WKG

            VisualElement avgWKgSection = root.AssertQ("AvgWKgSection");
            wKgAllLevels = new(avgWKgSection.AssertQ<Button>("AllLevelsButton"));
            wKgLessThan2 = new(avgWKgSection.AssertQ<Button>("LessThan2Button"));
            wKgBetween2And2_5 = new(avgWKgSection.AssertQ<Button>("Between2And2_5Button"));
            wKgBetween2_5And3_25 = new(avgWKgSection.AssertQ<Button>("Between2_5And3_25Button"));
            wKgMoreThan3_25 = new(avgWKgSection.AssertQ<Button>("MoreThan3_25Button"));

            // Avg Riding Time

            VisualElement avgRidingTimeSection = root.AssertQ("AvgRidingTimeSection");
            ridingTimeLessThan1 = new(avgRidingTimeSection.AssertQ<Button>("LessThan1HourButton"));
            ridingTimeBetween1And2 = new(avgRidingTimeSection.AssertQ<Button>("Between1And2HoursButton"));
            ridingTimeMoreThan2 = new(avgRidingTimeSection.AssertQ<Button>("MoreThan2HoursButton"));

            // Member Access

            VisualElement memberAccessSection = root.AssertQ("MemberAccessSection");
            memberAccessRecruiting = new(memberAccessSection.AssertQ<Button>("RecruitingButton"));
            memberAccessOpenToJoin = new(memberAccessSection.AssertQ<Button>("OpenToJoinButton"));
            memberAccessApprovalRequired = new(memberAccessSection.AssertQ<Button>("ApprovalRequiredButton"));

            // Focus

            VisualElement focusSection = root.AssertQ("FocusSection");
            focusCasual = new(focusSection.AssertQ<Button>("CasualButton"));
            focusRacing = new(focusSection.AssertQ<Button>("RacingButton"));
            focusSocial = new(focusSection.AssertQ<Button>("SocialButton"));

            // Click background to close the panel
            VisualElement clickBackground = root.AssertQ("ClickBackground");
            closeButton = root.AssertQ<Button>("CloseButton");
            VisualElement buttonsSection = root.AssertQ("ButtonsSection");
            applyButton = buttonsSection.AssertQ<Button>("Apply");
            clearButton = buttonsSection.AssertQ<Button>("Clear");

            // Configure country search field
            countryField.RegisterValueChangedCallback(evt => {
                // Every text change sends the raw text to the controller; the matching list
                // reaches this screen later through CountrySearchResults, not as a return value.
                controller.SearchCountries(evt.newValue);
            });
            countryField.PlaceholderText = Get("SearchHomeTabCountriesFieldPlaceholder");

            // Clear country search field
            countryClearButton.Clicked(() => {
                // Empties the text, then puts focus back on the field so the user can type a new
                // term straight away.
                countryField.Text = string.Empty;
                Focus(countryField.Root);
            });

            // Setup countries hints elements
            countryMoreChars.SetDisplay(false);
            countryClearButton.SetDisplay(false);

            // Configure buttons

            // Focus
            focusCasual.SelectionChanged = (_, selected) => { SetFocus(GroupFocusType.Casual, selected, focusCasual); };
            focusRacing.SelectionChanged = (_, selected) => { SetFocus(GroupFocusType.Racing, selected, focusRacing); };
            focusSocial.SelectionChanged = (_, selected) => { SetFocus(GroupFocusType.Social, selected, focusSocial); };

            // Avg WKG
            wKgAllLevels.SelectionChanged = (_, selected) => { SetAvgWkg(GroupAvgWattsPerKgType.AllLevels, selected, wKgAllLevels); };
            wKgLessThan2.SelectionChanged = (_, selected) => { SetAvgWkg(GroupAvgWattsPerKgType.LessThan2, selected, wKgLessThan2); };
            wKgBetween2And2_5.SelectionChanged = (_, selected) => { SetAvgWkg(GroupAvgWattsPerKgType.Between2And2_5, selected, wKgBetween2And2_5); };
            wKgBetween2_5And3_25.SelectionChanged = (_, selected) => { SetAvgWkg(GroupAvgWattsPerKgType.Between2_5And3_25, selected, wKgBetween2_5And3_25); };
            wKgMoreThan3_25.SelectionChanged = (_, selected) => { SetAvgWkg(GroupAvgWattsPerKgType.MoreThan3_25, selected, wKgMoreThan3_25); };

            // Avg Riding Time
            ridingTimeLessThan1.SelectionChanged = (_, selected) => { SetAvgRidingTime(GroupAvgRidingTimeType.LessThan1Hour, selected, ridingTimeLessThan1); };
            ridingTimeBetween1And2.SelectionChanged = (_, selected) => { SetAvgRidingTime(GroupAvgRidingTimeType.Between1And2Hours, selected, ridingTimeBetween1And2); };
            ridingTimeMoreThan2.SelectionChanged = (_, selected) => { SetAvgRidingTime(GroupAvgRidingTimeType.MoreThan2Hours, selected, ridingTimeMoreThan2); };

            // Member Access
            memberAccessRecruiting.SelectionChanged = (_, selected) => { SetRecruiting(selected); };
            memberAccessOpenToJoin.SelectionChanged = (_, selected) => { SetMembersAccessOpenToJoin(selected); };
            memberAccessApprovalRequired.SelectionChanged = (_, selected) => { SetMembersAccessApprovalRequired(selected); };


            // On background click close the panel
            clickBackground.Clicked(() => { Close(); });

            closeButton.Clicked(() => { Close(); });

            // Close runs before the callback, and the listener receives the controller's current
            // filter.
            applyButton.Clicked(() => { Close(); 
                FilterApplied?.Invoke(controller.Filter);
            } , "applyfilters");

            clearButton.Clicked(() => {
                // Resets the filter, then UpdateValues re-syncs every button and the country
                // section; the panel stays open and FilterApplied is not raised.
                controller.ResetFilter();
                UpdateValues();
            } , "clearfilters");
        }

        public override void OnEscape() {
            Close();
        }

        /// <summary>
        /// Public entry point: stores the incoming filter, syncs the buttons to it, then calls
        /// ReScan, as UpdateCountry also does after adding buttons.
        /// </summary>
        public void Init(SocialSearchFilter filterState) {
            controller.Filter = filterState;
            UpdateValues();
            ReScan();
        }

        #endregion

        #region Filter update

        /// <summary>
        /// Rebuilds both country containers from scratch on every call. Hint labels use the trimmed
        /// text: "a" shows the more-characters hint, and "ab" with no results shows no-results. The
        /// clear button uses the untrimmed text, so "  " shows it while both hints stay hidden.
        /// toFocus names the country whose new button should get focus after the rebuild.
        /// </summary>
        private void UpdateCountry(CountryIso3166 selectedCountry, IReadOnlyList<CountryIso3166> searchResults, CountryIso3166 toFocus = null) {

            countrySelected.Clear();
            countryResults.Clear();
            SearchFilterButton hasToBeFocused = null;

            var searchTerm = countryField.Text.Trim();

            countryNoResults.SetDisplay(searchTerm.Length >= 2 && (searchResults == null || searchResults.Count == 0));
            countryMoreChars.SetDisplay(searchTerm.Length > 0 && searchTerm.Length < 2);
            countryClearButton.SetDisplay(countryField.Text.Length > 0);

            // Selected country

            if (selectedCountry != null) {
                // The selected country is drawn as a pre-selected button; clicking it goes through
                // ToggleCountry, which deselects it because its code matches the filter's.
                var button = new SearchFilterButton("country-" + selectedCountry.TwoLetterCode, selectedCountry.Translate(), "country-" + selectedCountry.TwoLetterCode, selectedCountry.CreateSprite());
                button.Selected = true;
                button.Root.Clicked(() => ToggleCountry(selectedCountry));
                countrySelected.Add(button.ButtonElement);
                // Matched by TwoLetterCode because the previous buttons were cleared and this is a
                // new instance for the same country.
                if (selectedCountry.TwoLetterCode == toFocus?.TwoLetterCode) {
                    hasToBeFocused = button;
                }
            }
            countrySelected.SetDisplay(selectedCountry != null);

            // Return if no results found
            if (searchResults == null || searchResults.Count == 0) {
                return;
            }

            // Search results
            var countries = searchResults.Where(x => selectedCountry == null || x.TwoLetterCode != selectedCountry.TwoLetterCode).ToList();
            List<SearchFilterButton> buttons = new List<SearchFilterButton>();

            foreach (var country in countries) {
                var button = new SearchFilterButton("country-" + country.TwoLetterCode, country.Translate(), "country-" + country.TwoLetterCode, country.CreateSprite());
                // The selection value is ignored; ToggleCountry decides from the filter whether
                // this is a select or a deselect.
                button.SelectionChanged = (_, _) => { ToggleCountry(country); };
                countryResults.Add(button.ButtonElement);
                buttons.Add(button);
                if (country.TwoLetterCode == toFocus?.TwoLetterCode) {
                    hasToBeFocused = button;
                }
            }
            countryResults.SetDisplay(countries.Count > 0);
            
            if (countries.Count > MaxCountriesToShow) {
                // Hides from the fourth button on, so 3 countries and the expand button fill the
                // MaxCountriesToShow slots.
                var buttonsToHide = buttons.Skip(MaxCountriesToShow-1).ToList();
                buttonsToHide.ForEach(x => x.SetDisplay(false));
                var expandButton = new SearchFilterButton("expand", $"+{countries.Count - MaxCountriesToShow + 1}", string.Empty);
                expandButton.SelectionChanged = (_, _) => {
                    // Expanding shows all hidden buttons, moves focus to the first of them, then
                    // hides the expand button so it can only be used once per rebuild.
                    buttonsToHide.ForEach(x => x.SetDisplay(true));
                    Focus(buttonsToHide.First().ButtonElement);
                    expandButton.SetDisplay(false);
                };
                countryResults.Add(expandButton.ButtonElement);
            }

            // Brings the results into view with a 100-unit margin on both axes.
            scrollView.ScrollToWithMargin(countryResults, Vector2.one * 100, Vector2.zero);
            ReScan();

            if (hasToBeFocused != null) {
                Focus(hasToBeFocused.ButtonElement);
            }
        }

        /// <summary>
        /// Only one country can be selected. Clicking the current one clears it and any other
        /// replaces it. For example, with FR selected, clicking FR sets the country to null, and FR
        /// reappears among the cached results with focus on its new button.
        /// </summary>
        private void ToggleCountry(CountryIso3166 country) {
            CountryIso3166 selectedCountry = controller.Filter.Country;

            if (selectedCountry != null && selectedCountry.TwoLetterCode == country.TwoLetterCode) {
                selectedCountry = null;
            } else {
                selectedCountry = country;
            }
            // The filter is assigned back before redrawing, so UpdateCountry reads the updated
            // country.
            controller.Filter = controller.Filter.WithCountry(selectedCountry);
            UpdateCountry(controller.Filter.Country, lastCountrySearchResult, country);
        }

        /// <summary>
        /// Called with each search result; it caches the list and redraws with the current
        /// selection.
        /// </summary>
        public void CountrySearchResults(IReadOnlyList<CountryIso3166> searchResult) {
            lastCountrySearchResult = searchResult;
            UpdateCountry(controller.Filter.Country, lastCountrySearchResult);
        }

        /// <summary>
        /// Pushes the whole filter into the buttons. A null type list gives false through
        /// ?.Contains(...) == true, so every button in that section shows unselected.
        /// </summary>
        private void UpdateValues() {
            var filter = controller.Filter;
            // Country
            UpdateCountry(filter.Country, lastCountrySearchResult);
            focusCasual.Selected = controller.Filter.FocusTypes?.Contains(GroupFocusType.Casual) == true;
            focusRacing.Selected = controller.Filter.FocusTypes?.Contains(GroupFocusType.Racing) == true;
            focusSocial.Selected = controller.Filter.FocusTypes?.Contains(GroupFocusType.Social) == true;
            wKgAllLevels.Selected = controller.Filter.AvgWattsPerKgTypes?.Contains(GroupAvgWattsPerKgType.AllLevels) == true;
            wKgLessThan2.Selected = controller.Filter.AvgWattsPerKgTypes?.Contains(GroupAvgWattsPerKgType.LessThan2) == true;
            wKgBetween2And2_5.Selected = controller.Filter.AvgWattsPerKgTypes?.Contains(GroupAvgWattsPerKgType.Between2And2_5) == true;
            wKgBetween2_5And3_25.Selected = controller.Filter.AvgWattsPerKgTypes?.Contains(GroupAvgWattsPerKgType.Between2_5And3_25) == true;
            wKgMoreThan3_25.Selected = controller.Filter.AvgWattsPerKgTypes?.Contains(GroupAvgWattsPerKgType.MoreThan3_25) == true;
            ridingTimeLessThan1.Selected = controller.Filter.AvgRidingTimeTypes?.Contains(GroupAvgRidingTimeType.LessThan1Hour) == true;
            ridingTimeBetween1And2.Selected = controller.Filter.AvgRidingTimeTypes?.Contains(GroupAvgRidingTimeType.Between1And2Hours) == true;
            ridingTimeMoreThan2.Selected = controller.Filter.AvgRidingTimeTypes?.Contains(GroupAvgRidingTimeType.MoreThan2Hours) == true;
            memberAccessRecruiting.Selected = controller.Filter.IsRecruiting;
            // Both access buttons read one nullable AccessLevel, so at most one of them can appear
            // selected; a null value leaves both off.
            memberAccessOpenToJoin.Selected = controller.Filter.AccessLevel == GroupAccessLevel.Open;
            memberAccessApprovalRequired.Selected = controller.Filter.AccessLevel == GroupAccessLevel.Restricted;
        }

        /// <summary>
        /// Passes a copy of the current list (or null when there is none) with the value and its
        /// new state to GetFilterListValue, and stores the returned list through WithFocus.
        /// </summary>
        private void SetFocus(GroupFocusType focus, bool selected, SearchFilterButton button) {
            button.Selected = selected;
            controller.Filter = controller.Filter.WithFocus(controller.Filter.GetFilterListValue(controller.Filter.FocusTypes?.ToList(), focus, selected));
        }

        /// <summary>
        /// Same pattern as SetFocus for the watts-per-kg bands; AllLevels is handled like any other
        /// band here.
        /// </summary>
        private void SetAvgWkg(GroupAvgWattsPerKgType wKg, bool selected, SearchFilterButton button) {
            button.Selected = selected;
            controller.Filter = controller.Filter.WithAvgWattsPerKg(controller.Filter.GetFilterListValue(controller.Filter.AvgWattsPerKgTypes?.ToList(), wKg, selected));
        }

        /// <summary>
        /// Same pattern as SetFocus for the riding-time bands.
        /// </summary>
        private void SetAvgRidingTime(GroupAvgRidingTimeType ridingTime, bool selected, SearchFilterButton button) {
            button.Selected = selected;
            controller.Filter = controller.Filter.WithAvgRidingTime(controller.Filter.GetFilterListValue(controller.Filter.AvgRidingTimeTypes?.ToList(), ridingTime, selected));
        }

        private void SetRecruiting(bool selected) {
            memberAccessRecruiting.Selected = selected;
            controller.Filter = controller.Filter.WithIsRecruiting(selected);
        }

        /// <summary>
        /// Selecting Open clears the ApprovalRequired button, and deselecting stores a null
        /// AccessLevel. For example, with Open on, a click on ApprovalRequired runs the other
        /// method, sets Restricted and turns Open off.
        /// </summary>
        private void SetMembersAccessOpenToJoin(bool selected) {
            memberAccessOpenToJoin.Selected = selected;
            memberAccessApprovalRequired.Selected = false;
            controller.Filter = controller.Filter.WithAccessLevel(selected ? GroupAccessLevel.Open : default(GroupAccessLevel?));
        }

        /// <summary>
        /// Mirror of SetMembersAccessOpenToJoin: Restricted when selected, null when deselected,
        /// and the Open button is always cleared.
        /// </summary>
        private void SetMembersAccessApprovalRequired(bool selected) {
            memberAccessApprovalRequired.Selected = selected;
            memberAccessOpenToJoin.Selected = false;
            controller.Filter = controller.Filter.WithAccessLevel(selected ? GroupAccessLevel.Restricted : default(GroupAccessLevel?));
        }
        #endregion

        /// <summary>
        /// Chains the sections vertically: close, country field, selected country, results,
        /// watts-per-kg, riding time, member access, focus, confirm, and back to close. Left and
        /// Right cycle within a section. The country containers are queried when this runs, so only
        /// the buttons present at that moment are wired.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation) {
            Button[] avgWKgButtons = new Button[] {
                wKgAllLevels.ButtonElement,
                wKgLessThan2.ButtonElement,
                wKgBetween2And2_5.ButtonElement,
                wKgBetween2_5And3_25.ButtonElement,
                wKgMoreThan3_25.ButtonElement
            };

            Button[] avgRidingTimeButtons = new Button[] { ridingTimeLessThan1.ButtonElement, ridingTimeBetween1And2.ButtonElement, ridingTimeMoreThan2.ButtonElement };
            VisualElement[] memberAccessButtons = new VisualElement[] { memberAccessRecruiting.ButtonElement, memberAccessOpenToJoin.ButtonElement, memberAccessApprovalRequired.ButtonElement };
            Button[] focusButtons = new Button[] { focusCasual.ButtonElement, focusRacing.ButtonElement, focusSocial.ButtonElement };
            Button[] confirmButtons = new Button[] { applyButton, clearButton };

            // Up from the close button wraps to the confirm buttons at the bottom, matching their
            // Down back to closeButton.
            closeButton.Navigation(navigation)
                       .Up(confirmButtons)
                       .Down(scrollView);

            countryField
                .Root.Navigation(navigation)
                .Up(closeButton)
                .Down(new UitkNavigation.NavTarget[] { countrySelected, countryResults, avgWKgButtons })
                .Right(countryClearButton);

            countryClearButton.Navigation(navigation)
                          .Up(closeButton)
                          .Down(new UitkNavigation.NavTarget[] { countrySelected, countryResults, avgWKgButtons })
                          .Left(countryField.Root);

            // The selected-country container is also listed as its own Up, Left and Right target.
            countrySelected.Query<Button>().ToList().ForEach(x => 
                x.Navigation(navigation)
                    .Up(countrySelected, countryField.Root)
                    .Down(countrySelected, countryResults, avgWKgButtons)
                    .Left(countrySelected)
                    .Right(countrySelected)
            );

            countryResults.Query<Button>().ToList().ForEach(x =>
                x.Navigation(navigation)
                    .Up(countryResults, countrySelected, countryField.Root)
                    .Down(countryResults, avgWKgButtons)
                    .Left(countryResults)
                    .Right(countryResults)
            );

            // Up lists the country sections from the bottom up, ending at the field itself.
            avgWKgButtons.ForEach(x => x.Navigation(navigation)
                .Up(countryResults, countrySelected, countryField.Root)
                .Down(avgRidingTimeButtons)
                .Left(avgWKgButtons)
                .Right(avgWKgButtons)
            );

            avgRidingTimeButtons.ForEach(x => x.Navigation(navigation)
                .Up(avgWKgButtons)
                .Down(memberAccessButtons)
                .Left(avgRidingTimeButtons)
                .Right(avgRidingTimeButtons)
            );

            memberAccessButtons.ForEach(x => x.Navigation(navigation)
                .Up(avgRidingTimeButtons)
                .Down(focusButtons)
                .Left(memberAccessButtons)
                .Right(memberAccessButtons)
            );

            focusButtons.ForEach(x => x.Navigation(navigation)
                .Up(memberAccessButtons)
                .Down(confirmButtons)
                .Left(focusButtons)
                .Right(focusButtons)
            );

            confirmButtons.ForEach(x => x.Navigation(navigation)
                .Up(focusButtons)
                .Down(closeButton)
                .Left(confirmButtons)
                .Right(confirmButtons)
            );

            // The country search field takes focus first when navigation starts.
            navigation.Default = countryField.Root;
        }
    }
}
