/*
 * Runs an overlay screen that edits an event search filter held in the controller's Filter: the
 * date range, the option toggles, the event type and the event authors. Each user action builds a
 * new filter through With, WithDate or WithAuthors, stores it back on the controller, and sets the
 * affected buttons to match. Init or SetFilterData loads a filter and pushes it into every widget
 * through UpdateValues. Typing in the author field starts a search on the controller; the results
 * come back through AuthorSearchResults and are drawn by UpdateAuthors. Apply closes the screen
 * and passes the current filter to FilterApplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Event.Search.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Search.Filters;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search.EventSearch
{
    /// <summary>
    /// Overlay screen whose widgets mirror controller.Filter; LoadViews must have run before Init
    /// or SetFilterData, because both write to the labels and buttons it looks up.
    /// </summary>
    public class EventSearchFiltersScreen : UitkScreen, IScaling<DashboardScaling>
    {
        public override string AnalyticName => "event-search-filters";

        protected override bool ApplySafeRightOffset => true;

        public Action<EventFilterData> FilterApplied { get; set; }
        /// <summary>
        /// Reads and writes the same delegate as FilterApplied, so assigning either property
        /// replaces the handler seen through both.
        /// </summary>
        public Action<EventFilterData> OnFilterChanged { get => FilterApplied; set => FilterApplied = value; }

        /// <summary>
        /// Loads a filter the same way Init does, but does not resolve the user profile manager
        /// that UpdateAuthors passes to each selected-author button.
        /// </summary>
        public void SetFilterData(EventFilterData filterData)
        {
            controller.Filter = filterData;
            UpdateValues();
            ReScan();
        }

        /// <summary>
        /// Starts in State.None, so the "no results" label stays hidden until a real search reports
        /// ResultsReady with zero matches.
        /// </summary>
        private EventSearchFiltersController.AuthorSearchResults lastAuthorSearchResult =
            new EventSearchFiltersController.AuthorSearchResults(
                EventSearchFiltersController.AuthorSearchResults.State.None);

        /// <summary>
        /// With more results than this, UpdateAuthors shows this many minus one author buttons plus
        /// an expand button, so the row keeps six slots in total.
        /// </summary>
        const int MaxAuthorsToShow = 6;

        private EventSearchFiltersController controller;
        private IUserProfileManager userProfileManager;

        private ScrollView scrollView;

        // Date section
        private VisualElement fromDateField, fromTimeField;
        private Label fromDateLabel, fromTimeLabel;
        private Button fromClearButton;
        private VisualElement toDateField, toTimeField;
        private Label toDateLabel, toTimeLabel;
        private Button toClearButton;

        private DatePickerControl datePicker;
        private TimePickerControl timePicker;
        /// <summary>
        /// Records which side the open picker edits; the shared picker callbacks read it to decide
        /// whether DateFrom or DateTo changes.
        /// </summary>
        private PickerSide pickerSide;

        private SearchFilterButton dateUpcoming;
        private SearchFilterButton dateTomorrow;

        private SearchFilterButton optionOfficial;
        private SearchFilterButton optionJoined;
        private SearchFilterButton optionSmartTrainers;
        private SearchFilterButton optionNonDrafting;

        private SearchFilterButton typeRace;
        private SearchFilterButton typeGroupRide;

        private SearchFilterButton authorFriends;
        private SearchFilterButton authorMe;
        private TextFieldContainer authorField;
        private VisualElement authorSelected;
        private VisualElement authorResults;
        private Label authorNoResults;
        private Label authorMoreChars;
        private Button authorClearButton;

        private Button closeButton;
        private Button applyButton;
        private Button clearButton;

        /// <summary>
        /// Keeps the created component in the field, so every later access to controller uses the
        /// instance that the base screen works with.
        /// </summary>
        protected override UitkScreenController CreateController() =>
            controller = gameObject.AddComponent<EventSearchFiltersController>();

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            scrollView = root.AssertQ<ScrollView>();

            VisualElement dateSection = root.AssertQ("DateSection");
            // Upcoming cannot be turned off by clicking it again; it only turns off when another
            // date choice replaces it.
            dateUpcoming = new SearchFilterButton(dateSection.AssertQ<Button>("Upcoming")) { Deselectable = false };
            dateTomorrow = new SearchFilterButton(dateSection.AssertQ<Button>("Tomorrow"));
            VisualElement dateTime = dateSection.AssertQ("DateTime");
            VisualElement from = dateTime.AssertQ("From");
            VisualElement fromFields = from.AssertQ("Fields");
            fromDateField = fromFields.AssertQ("Date");
            fromTimeField = fromFields.AssertQ("Time");
            fromDateLabel = fromDateField.AssertQ<Label>("Text");
            fromTimeLabel = fromTimeField.AssertQ<Label>("Text");
            fromClearButton = from.AssertQ<Button>("ClearButton");
            VisualElement to = dateTime.AssertQ("To");
            VisualElement toFields = to.AssertQ("Fields");
            toDateField = toFields.AssertQ("Date");
            toTimeField = toFields.AssertQ("Time");
            toDateLabel = toDateField.AssertQ<Label>("Text");
            toTimeLabel = toTimeField.AssertQ<Label>("Text");
            toClearButton = to.AssertQ<Button>("ClearButton");
            // Both pickers sit in the date section and are shared by the From and To sides;
            // pickerSide decides which side they edit.
            datePicker = new DatePickerControl(dateSection.AssertQ("DatePicker"));
            timePicker = new TimePickerControl(dateSection.AssertQ("TimePicker"));
            // Pickers and clear buttons start hidden; UpdateDateTimeDisplay later shows a side's
            // clear button only when that side has a value.
            datePicker.SetDisplay(false);
            timePicker.SetDisplay(false);
            fromClearButton.SetDisplay(false);
            toClearButton.SetDisplay(false);

            VisualElement optionsSection = root.AssertQ("OptionsSection");
            optionOfficial = new SearchFilterButton(optionsSection.AssertQ<Button>("Official"));
            optionJoined = new SearchFilterButton(optionsSection.AssertQ<Button>("Joined"));
            optionSmartTrainers = new SearchFilterButton(optionsSection.AssertQ<Button>("SmartTrainers"));
            optionNonDrafting = new SearchFilterButton(optionsSection.AssertQ<Button>("NonDrafting"));

            VisualElement typeSection = root.AssertQ("TypeSection");
            typeRace = new SearchFilterButton(typeSection.AssertQ<Button>("Race"));
            typeGroupRide = new SearchFilterButton(typeSection.AssertQ<Button>("GroupRide"));

            VisualElement authorSection = root.AssertQ("AuthorSection");
            authorFriends = new SearchFilterButton(authorSection.AssertQ<Button>("FriendsButton"));
            authorMe = new SearchFilterButton(authorSection.AssertQ<Button>("MeButton"));
            authorField = new TextFieldContainer(authorSection.AssertQ("SearchContainer"));
            authorSelected = authorSection.AssertQ("Selected");
            authorResults = authorSection.AssertQ("Results");
            authorNoResults = authorSection.AssertQ<Label>("NoResults");
            authorMoreChars = authorSection.AssertQ<Label>("MoreChars");
            authorClearButton = authorSection.AssertQ<Button>("ClearButton");

            var clickBackground = root.AssertQ("ClickBackground");
            closeButton = root.AssertQ<Button>("CloseButton");
            VisualElement buttons = root.AssertQ("ButtonsSection");
            applyButton = buttons.AssertQ<Button>("Apply");
            clearButton = buttons.AssertQ<Button>("Clear");

            // Add callbacks

            dateUpcoming.SelectionChanged = (_, selected) => SetUpcoming(selected);
            dateTomorrow.SelectionChanged = (_, selected) => SetTomorrow(selected);
            fromDateField.Clicked(() => OpenDatePicker(PickerSide.From));
            fromTimeField.Clicked(() => OpenTimePicker(PickerSide.From));
            toDateField.Clicked(() => OpenDatePicker(PickerSide.To));
            toTimeField.Clicked(() => OpenTimePicker(PickerSide.To));
            fromClearButton.Clicked(() => ClearDateSide(PickerSide.From));
            toClearButton.Clicked(() => ClearDateSide(PickerSide.To));
            // These callbacks are the only path by which a picked value reaches the filter; each
            // one hides its picker and returns focus to the field that opened it.
            datePicker.DateSelected = OnDateSelected;
            datePicker.Cancelled = OnDateCancelled;
            timePicker.HourSelected = OnHourSelected;
            timePicker.Cancelled = OnTimeCancelled;

            optionOfficial.SelectionChanged = (_, selected) => SetOfficial(selected);
            optionJoined.SelectionChanged = (_, selected) => SetJoined(selected);
            optionSmartTrainers.SelectionChanged = (_, selected) => SetSmartTrainers(selected);
            optionNonDrafting.SelectionChanged = (_, selected) => SetNonDrafting(selected);

            typeRace.SelectionChanged = (_, selected) => SetRaceOnly(selected);
            typeGroupRide.SelectionChanged = (_, selected) => SetGroupRideOnly(selected);

            // Every edit of the text, including clearing it, goes through OnAuthorFieldChanged and
            // so starts a new author search.
            authorField.RegisterValueChangedCallback(OnAuthorFieldChanged);
            authorField.PlaceholderText = I18n.Get("SearchHomeTabAuthorsFieldPlaceholder");
            authorFriends.SelectionChanged = (_, selected) => SetAuthorFriends(selected);
            authorMe.SelectionChanged = (_, selected) => SetAuthorMe(selected);
            // Empties the search text and puts focus back in the field, so the user can type a new
            // query straight away.
            authorClearButton.Clicked(() =>
            {
                authorField.Text = string.Empty;
                Focus(authorField.Root);
            });

            // Initial state
            authorMoreChars.SetDisplay(false);
            authorClearButton.SetDisplay(false);

            // Clicking the background or the close button closes the screen without calling
            // FilterApplied, so only Apply reports the edited filter.
            clickBackground.Clicked(Close);
            closeButton.Clicked(Close);
            // Closes first and then passes the filter, so the handler runs after this overlay is
            // dismissed.
            applyButton.Clicked(() =>
            {
                Close();
                FilterApplied?.Invoke(controller.Filter);
            }, "applyfilters");
            clearButton.Clicked(() =>
            {
                // Resets the controller's filter and then rewrites every widget from it, dates and
                // author lists included.
                controller.ResetFilter();
                UpdateValues();
            }, "clearfilters");

            // Initial selection state
            UpdatePickedHighlight();
        }

        public override void OnEscape() =>
            Close();

        /// <summary>
        /// Resolves the profile manager before UpdateValues, because UpdateAuthors creates
        /// selected-author buttons with it.
        /// </summary>
        public void Init(EventFilterData filterState)
        {
            userProfileManager = IoC.Get<IUserProfileManager>();
            controller.Filter = filterState;
            UpdateValues();
            // Rescans so that navigation picks up the author buttons that UpdateValues has just
            // created.
            ReScan();
        }

        /// <summary>
        /// Stores the latest search result, so later author toggles redraw the same results, and
        /// then rebuilds the author section from the current filter.
        /// </summary>
        public void AuthorSearchResults(EventSearchFiltersController.AuthorSearchResults searchResult)
        {
            lastAuthorSearchResult = searchResult;
            UpdateAuthors(
                controller.Filter.CreatedBy,
                controller.Filter.IncludeFriendsEvents,
                controller.Filter.IncludeMyEvents,
                lastAuthorSearchResult);
        }

        /// <summary>
        /// Copies every filter flag onto its button and then redraws the dates and authors; it does
        /// not change the filter itself.
        /// </summary>
        private void UpdateValues()
        {
            dateUpcoming.Selected = controller.Filter.Upcoming;
            dateTomorrow.Selected = controller.Filter.Tomorrow;

            optionOfficial.Selected = controller.Filter.ExcludeNonOfficial;
            optionJoined.Selected = controller.Filter.ExcludeNonJoined;
            optionSmartTrainers.Selected = controller.Filter.SmartTrainersOnly;
            optionNonDrafting.Selected = controller.Filter.NonDraftingOnly;

            typeRace.Selected = controller.Filter.RaceOnly;
            typeGroupRide.Selected = controller.Filter.GroupRideOnly;

            UpdateDateTimeDisplay();

            UpdateAuthors(
                controller.Filter.CreatedBy,
                controller.Filter.IncludeFriendsEvents,
                controller.Filter.IncludeMyEvents,
                lastAuthorSearchResult);
        }

        /// <summary>
        /// Rebuilds the author section from scratch: the selected authors come from the ID list,
        /// and the results are the searched users not already selected. When toFocus is given,
        /// focus moves to the button for that ID in whichever list now holds it.
        /// </summary>
        private void UpdateAuthors(
            IReadOnlyList<string> selectedAuthors,
            bool createdByFriends,
            bool createdByMe,
            EventSearchFiltersController.AuthorSearchResults searchResults,
            string toFocus = null)
        {
            authorFriends.Selected = createdByFriends;
            authorMe.Selected = createdByMe;

            authorSelected.Clear();
            authorResults.Clear();
            // The "no results" label appears only when a finished search returned nothing; a
            // search still pending or never started leaves it hidden.
            authorNoResults.SetDisplay(searchResults.Count == 0 && searchResults.ResultState == EventSearchFiltersController.AuthorSearchResults.State.ResultsReady);

            AuthorFilterButton toFocusButton = null;
            // Each selected author gets a button that starts selected; clicking it deselects the
            // author through ToggleAuthor.
            foreach (var author in selectedAuthors)
            {
                var button = new AuthorFilterButton(author, userProfileManager);
                button.Selected = true;
                button.SelectionChanged = (_, _) => ToggleAuthor(author);
                authorSelected.Add(button.ButtonElement);

                if (author == toFocus)
                    toFocusButton = button;
            }
            // The selected list is hidden when it is empty, so no empty container takes up space.
            authorSelected.SetDisplay(selectedAuthors.Count > 0);

            // With no results to show, the selected buttons still changed, so navigation is
            // rescanned and focus restored before returning early.
            if (searchResults == null || searchResults.Count == 0)
            {
                ReScan();
                if (toFocusButton != null)
                    Focus(toFocusButton.ButtonElement);
                return;
            }

            // Drops results already selected, so an author never appears in both lists; for
            // example, with a selected and results a and b, only b is listed here.
            var authorsSearchResultsToShow = searchResults.Where(x => !selectedAuthors.Contains(x.FirebaseUid)).ToList();

            var authorsButtons = new List<AuthorFilterButton>();
            foreach (var author in authorsSearchResultsToShow)
            {
                var button = new AuthorFilterButton(author);
                button.SelectionChanged = (_, _) => ToggleAuthor(author.FirebaseUid);
                authorResults.Add(button.ButtonElement);
                authorsButtons.Add(button);

                if (author.FirebaseUid == toFocus)
                    toFocusButton = button;
            }

            // The results area is hidden when every result is already selected.
            authorResults.SetDisplay(authorsSearchResultsToShow.Count > 0);

            if (authorsSearchResultsToShow.Count > MaxAuthorsToShow)
            {
                // Hides every button from index five onward; with 10 results, buttons 0 to 4 stay
                // visible and buttons 5 to 9 are hidden.
                var buttonsToHide = authorsButtons.Skip(MaxAuthorsToShow - 1).ToList();
                buttonsToHide.ForEach(x => x.SetDisplay(false));

                // The label counts the hidden buttons: with 10 results it is "+5", which is 10
                // minus 6 plus 1.
                var expandButton = new SearchFilterButton("expand", $"+{authorsSearchResultsToShow.Count - MaxAuthorsToShow + 1}", string.Empty);
                // Expanding reveals the hidden buttons, moves focus to the first of them and
                // removes the expand button, so it can be used only once per rebuild.
                expandButton.SelectionChanged = (_, _) =>
                {
                    buttonsToHide.ForEach(x => x.SetDisplay(true));
                    Focus(buttonsToHide.First().ButtonElement);
                    expandButton.SetDisplay(false);
                };
                authorResults.Add(expandButton.ButtonElement);
            }

            // Scrolls the results into view with a margin of 100 on both axes, after a 100 ms
            // delay rather than at once, by which time the newly added buttons have been laid out.
            authorResults.schedule.Execute(() =>
                scrollView.ScrollToWithMargin(authorResults, Vector2.one * 100, Vector2.zero)).ExecuteLater(100);

            // SetUpNavigation reads the buttons currently inside the selected and results
            // containers, so it is rescanned after they are rebuilt.
            ReScan();

            // Focus is set after the rescan, so the focused button is already part of the
            // navigation.
            if (toFocusButton != null)
                Focus(toFocusButton.ButtonElement);
        }

        /// <summary>
        /// A trimmed query of one or two characters shows the "more characters" hint. The clear
        /// button follows the untrimmed text, so spaces alone still show it. The trimmed query is
        /// always sent to the controller, whatever its length.
        /// </summary>
        private void OnAuthorFieldChanged(ChangeEvent<string> evt)
        {
            var newValue = evt.newValue.Trim();
            authorMoreChars.SetDisplay(newValue.Length > 0 && newValue.Length < 3);
            authorClearButton.SetDisplay(evt.newValue.Length > 0);
            controller.SearchAuthors(newValue);
        }

        /// <summary>
        /// Ignores deselection, since the button is not deselectable. Selecting it clears both
        /// dates and Tomorrow and closes any open picker.
        /// </summary>
        private void SetUpcoming(bool selected)
        {
            if (!selected) return;
            controller.Filter = controller.Filter.WithDate(null, null,
                upcoming: true, tomorrow: false);
            dateUpcoming.Selected = true;
            dateTomorrow.Selected = false;
            datePicker.SetDisplay(false);
            timePicker.SetDisplay(false);
            UpdatePickedHighlight();
            UpdateDateTimeDisplay();
        }

        /// <summary>
        /// Turning Tomorrow off falls back to Upcoming, and turning it on clears Upcoming; both
        /// clear the From and To dates, so one date mode is always set.
        /// </summary>
        private void SetTomorrow(bool selected)
        {
            controller.Filter = controller.Filter.WithDate(null, null,
                upcoming: !selected, tomorrow: selected);
            if (selected)
            {
                datePicker.SetDisplay(false);
                timePicker.SetDisplay(false);
                UpdatePickedHighlight();
            }
            dateUpcoming.Selected = !selected;
            dateTomorrow.Selected = selected;
            UpdateDateTimeDisplay();
        }

        /// <summary>
        /// Hides the time picker so only one picker is open, opens the date picker on the side's
        /// current value (which may be null) and highlights that side's date field.
        /// </summary>
        private void OpenDatePicker(PickerSide side)
        {
            pickerSide = side;
            timePicker.SetDisplay(false);
            var currentValue = side == PickerSide.From ? controller.Filter.DateFrom : controller.Filter.DateTo;
            datePicker.Show(currentValue);
            datePicker.SetDisplay(true);
            UpdatePickedHighlight(side);
            Focus(datePicker.DefaultFocusOnOpen);
        }

        /// <summary>
        /// Passes only the hour of the side's current value, or null when that side is empty,
        /// because the picker chooses whole hours.
        /// </summary>
        private void OpenTimePicker(PickerSide side)
        {
            pickerSide = side;
            datePicker.SetDisplay(false);
            var currentValue = side == PickerSide.From ? controller.Filter.DateFrom : controller.Filter.DateTo;
            timePicker.Show(currentValue?.Hour);
            timePicker.SetDisplay(true);
            UpdatePickedHighlight(side);
            Focus(timePicker.DefaultFocusOnOpen);
        }

        /// <summary>
        /// Keeps the side's existing hour and minute on the newly picked day and sets seconds to
        /// zero; for example, a From value at 14:30 stays at 14:30 on the new day. An empty side
        /// takes the picked value unchanged.
        /// </summary>
        private void OnDateSelected(DateTime date)
        {
            datePicker.SetDisplay(false);
            var currentValue = pickerSide == PickerSide.From ? controller.Filter.DateFrom : controller.Filter.DateTo;
            var newValue = currentValue != null
                ? new DateTime(date.Year, date.Month, date.Day, currentValue.Value.Hour, currentValue.Value.Minute, 0)
                : date;
            ApplyDateTime(pickerSide, newValue);
            Focus(pickerSide == PickerSide.From ? fromDateField : toDateField);
            UpdatePickedHighlight(pickerSide);
        }

        private void OnDateCancelled()
        {
            datePicker.SetDisplay(false);
            Focus(pickerSide == PickerSide.From ? fromDateField : toDateField);
            UpdatePickedHighlight(pickerSide);
        }

        /// <summary>
        /// Keeps the side's existing date and sets the time to the picked hour with zero minutes.
        /// An empty side uses today, so picking 9 gives 09:00 today.
        /// </summary>
        private void OnHourSelected(int hour)
        {
            timePicker.SetDisplay(false);
            var currentValue = pickerSide == PickerSide.From ? controller.Filter.DateFrom : controller.Filter.DateTo;
            var today = DateTime.Today;
            var newValue = currentValue != null
                ? new DateTime(currentValue.Value.Year, currentValue.Value.Month, currentValue.Value.Day, hour, 0, 0)
                : new DateTime(today.Year, today.Month, today.Day, hour, 0, 0);
            ApplyDateTime(pickerSide, newValue);
            Focus(pickerSide == PickerSide.From ? fromTimeField : toTimeField);
            UpdatePickedHighlight(pickerSide);
        }

        private void OnTimeCancelled()
        {
            timePicker.SetDisplay(false);
            Focus(pickerSide == PickerSide.From ? fromTimeField : toTimeField);
            UpdatePickedHighlight(pickerSide);
        }

        /// <summary>
        /// Sets one side and keeps the other. Any explicit date turns off both Upcoming and
        /// Tomorrow in the filter and on their buttons.
        /// </summary>
        private void ApplyDateTime(PickerSide side, DateTime value)
        {
            controller.Filter = side == PickerSide.From
                ? controller.Filter.WithDate(dateFrom: value, dateTo: controller.Filter.DateTo, false, false)
                : controller.Filter.WithDate(dateFrom: controller.Filter.DateFrom, dateTo: value, false, false);
            dateUpcoming.Selected = false;
            dateTomorrow.Selected = false;
            UpdateDateTimeDisplay();
        }

        /// <summary>
        /// Clears one side and closes both pickers. If both sides are now empty and Tomorrow is
        /// off, Upcoming is turned on; for example, with only From set, clearing From selects
        /// Upcoming. Tomorrow is kept as it was.
        /// </summary>
        private void ClearDateSide(PickerSide side)
        {
            datePicker.SetDisplay(false);
            timePicker.SetDisplay(false);
            var from = side == PickerSide.From ? null : controller.Filter.DateFrom;
            var to = side == PickerSide.To ? null : controller.Filter.DateTo;
            bool showUpcoming = from == null && to == null && !controller.Filter.Tomorrow;
            controller.Filter = controller.Filter.WithDate(from, to, upcoming: controller.Filter.Upcoming || showUpcoming,
                tomorrow: controller.Filter.Tomorrow);
            dateUpcoming.Selected = controller.Filter.Upcoming;
            UpdateDateTimeDisplay();
            Focus(side == PickerSide.From ? fromDateField : toDateField);
            UpdatePickedHighlight(side);
        }

        /// <summary>
        /// Shows the day as "ddd, MMM d" and the time with the culture's short time pattern "t". An
        /// empty side shows the translated placeholders and drops the has-value class.
        /// </summary>
        private void UpdateDateTimeDisplay()
        {
            var from = controller.Filter.DateFrom;
            var to = controller.Filter.DateTo;
            fromDateLabel.text = from?.ToString("ddd, MMM d") ?? I18n.Get("EventFilterDate");
            fromTimeLabel.text = from?.ToString("t") ?? I18n.Get("EventFilterTime");
            fromDateField.EnableInClassList("has-value", from != null);
            fromTimeField.EnableInClassList("has-value", from != null);
            fromClearButton.SetDisplay(from != null);
            toDateLabel.text = to?.ToString("ddd, MMM d") ?? I18n.Get("EventFilterDate");
            toTimeLabel.text = to?.ToString("t") ?? I18n.Get("EventFilterTime");
            toDateField.EnableInClassList("has-value", to != null);
            toTimeField.EnableInClassList("has-value", to != null);
            toClearButton.SetDisplay(to != null);
        }

        /// <summary>
        /// Highlights a field only when its own picker is open for the active side, so at most one
        /// of the four fields is highlighted.
        /// </summary>
        private void UpdatePickedHighlight(PickerSide? activeSide = null)
        {
            fromDateField.EnableInClassList("highlight", activeSide == PickerSide.From && datePicker.GetDisplay());
            fromTimeField.EnableInClassList("highlight", activeSide == PickerSide.From && timePicker.GetDisplay());
            toDateField.EnableInClassList("highlight", activeSide == PickerSide.To && datePicker.GetDisplay());
            toTimeField.EnableInClassList("highlight", activeSide == PickerSide.To && timePicker.GetDisplay());
        }

        /// <summary>
        /// The four option toggles are independent; each writes only its own flag and button.
        /// </summary>
        private void SetOfficial(bool enable)
        {
            controller.Filter = controller.Filter.With(excludeNonOfficial: enable);
            optionOfficial.Selected = enable;
        }

        private void SetJoined(bool enable)
        {
            controller.Filter = controller.Filter.With(excludeNonJoined: enable);
            optionJoined.Selected = enable;
        }

        private void SetSmartTrainers(bool enable)
        {
            controller.Filter = controller.Filter.With(smartTrainersOnly: enable);
            optionSmartTrainers.Selected = enable;
        }

        private void SetNonDrafting(bool enable)
        {
            controller.Filter = controller.Filter.With(nonDraftingOnly: enable);
            optionNonDrafting.Selected = enable;
        }

        /// <summary>
        /// Race and group ride cannot both be selected. Selecting race clears group ride, and
        /// deselecting race leaves group ride as it was.
        /// </summary>
        private void SetRaceOnly(bool selected)
        {
            controller.Filter = controller.Filter.With(raceOnly: selected, groupRideOnly: !selected && controller.Filter.GroupRideOnly);
            if (selected) typeGroupRide.Selected = false;
            typeRace.Selected = selected;
        }

        /// <summary>
        /// Mirrors SetRaceOnly: selecting group ride clears race, and deselecting it keeps race
        /// unchanged.
        /// </summary>
        private void SetGroupRideOnly(bool selected)
        {
            controller.Filter = controller.Filter.With(raceOnly: !selected && controller.Filter.RaceOnly, groupRideOnly: selected);
            if (selected) typeRace.Selected = false;
            typeGroupRide.Selected = selected;
        }

        /// <summary>
        /// Writes only the friends flag, passing null for the author list, and does not redraw the
        /// author lists.
        /// </summary>
        private void SetAuthorFriends(bool selected)
        {
            controller.Filter = controller.Filter.WithAuthors(null, includeFriendsEvents: selected);
            authorFriends.Selected = selected;
        }

        private void SetAuthorMe(bool selected)
        {
            controller.Filter = controller.Filter.WithAuthors(null, includeMyEvents: selected);
            authorMe.Selected = selected;
        }

        /// <summary>
        /// Works on a copy of CreatedBy, adding the ID if it is missing and removing it if present.
        /// It then redraws with focus on that author's button, which has moved between the selected
        /// and results lists.
        /// </summary>
        private void ToggleAuthor(string author)
        {
            var authors = controller.Filter.CreatedBy.ToList();
            if (authors.Contains(author))
                authors.Remove(author);
            else
                authors.Add(author);

            controller.Filter = controller.Filter.WithAuthors(authors);

            UpdateAuthors(
                controller.Filter.CreatedBy,
                controller.Filter.IncludeFriendsEvents,
                controller.Filter.IncludeMyEvents,
                lastAuthorSearchResult,
                toFocus: author);
        }

        /// <summary>
        /// Builds the directional focus graph, each direction listing its candidate targets. The
        /// author button arrays are taken when this runs, so later changes to those lists need a
        /// rescan.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            var dateButtons = new[] { dateUpcoming.ButtonElement, dateTomorrow.ButtonElement };
            var clearButtons = new[] { fromClearButton, toClearButton };
            var dateTimeFields = new[] { fromDateField, fromTimeField, toDateField, toTimeField };
            var categoryButtons = new[] { optionOfficial.ButtonElement, optionJoined.ButtonElement, optionSmartTrainers.ButtonElement, optionNonDrafting.ButtonElement };
            var typeButtons = new[] { typeRace.ButtonElement, typeGroupRide.ButtonElement };
            var authorButtons = new[] { authorFriends.ButtonElement, authorMe.ButtonElement, authorClearButton };
            var selectedAuthors = authorSelected.Query<Button>().ToList().ToArray();
            var resultsAuthors = authorResults.Query<Button>().ToList().ToArray();
            var confirmButtons = new[] { applyButton, clearButton };

            // Up from close goes to the confirm buttons and down from the confirm buttons goes to
            // close, so vertical movement wraps around the screen.
            closeButton.Navigation(navigation)
                .Up(confirmButtons)
                .Down(scrollView);

            dateButtons.ForEach(x =>
                x.Navigation(navigation)
                    .Up(dateButtons, closeButton)
                    .Down(dateButtons, dateTimeFields)
                    .Left(dateButtons)
                    .Right(dateButtons));

            clearButtons.ForEach(x =>
                x.Navigation(navigation)
                    .Up(dateButtons)
                    .Down(dateTimeFields)
                    .Left(clearButtons)
                    .Right(clearButtons));

            dateTimeFields.ForEach(x =>
                x.Navigation(navigation)
                    .Up(clearButtons, dateButtons)
                    .Down(datePicker, timePicker, categoryButtons)
                    .Left(dateTimeFields)
                    .Right(dateTimeFields));

            // The pickers join the column between the date and time fields and the category
            // buttons, so whichever one is open sits in that vertical path.
            datePicker.AutoNestedNavigation(navigation, dateTimeFields, categoryButtons);
            timePicker.AutoNestedNavigation(navigation, dateTimeFields, categoryButtons);
            categoryButtons.ForEach(x =>
                x.Navigation(navigation)
                    .Up(categoryButtons, datePicker, timePicker, dateTimeFields)
                    .Down(categoryButtons, typeButtons)
                    .Left(categoryButtons)
                    .Right(categoryButtons));

            typeButtons.ForEach(x =>
                x.Navigation(navigation)
                    .Up(typeButtons, categoryButtons)
                    .Down(typeButtons, authorButtons)
                    .Left(typeButtons)
                    .Right(typeButtons));

            authorButtons.ForEach(x =>
                x.Navigation(navigation)
                    .Up(authorButtons, typeButtons)
                    .Down(authorField)
                    .Left(authorButtons)
                    .Right(authorButtons));

            // Down from the search field tries the selected authors, then the results, then the
            // confirm buttons, so empty author lists are passed over.
            authorField.Root.Navigation(navigation)
                .Up(authorButtons)
                .Down(authorSelected, authorResults, confirmButtons)
                .Right(authorClearButton);

            selectedAuthors.ForEach(x =>
                x.Navigation(navigation)
                    .Up(selectedAuthors, authorField)
                    .Down(selectedAuthors, authorResults, confirmButtons)
                    .Left(authorSelected)
                    .Right(authorSelected));

            resultsAuthors.ForEach(x =>
                x.Navigation(navigation)
                    .Up(resultsAuthors, selectedAuthors, authorField)
                    .Down(resultsAuthors, confirmButtons)
                    .Left(authorResults)
                    .Right(authorResults));

            confirmButtons.ForEach(x =>
                x.Navigation(navigation)
                    .Up(confirmButtons, authorSelected, authorResults, authorField)
                    .Down(closeButton)
                    .Left(confirmButtons)
                    .Right(confirmButtons));

            // Focus starts on the Upcoming and Tomorrow buttons when the screen opens.
            navigation.Default = dateButtons.AsTargetOptions();
        }

        /// <summary>
        /// Identifies which end of the date range a picker or clear button edits.
        /// </summary>
        private enum PickerSide { From, To }
    }
}
