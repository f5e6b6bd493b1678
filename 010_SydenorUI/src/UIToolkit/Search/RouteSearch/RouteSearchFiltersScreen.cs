/*
 * Runs an overlay panel for editing a route search filter: distance, elevation gain, average and
 * maximum grade ranges, grouped tags, include toggles, countries and authors. LoadViews binds the
 * named UXML elements and wires each control to a handler. Init then loads a filter and the tag
 * groups, builds the tag buttons and pushes every value into the controls. Each handler stores the
 * result of one of the filter's With methods back into controller.Filter and mirrors the change
 * into the paired slider or field, using SetValueWithoutNotify where the handlers do. Country and
 * author searches go out through the controller; their answers arrive in CountrySearchResults and
 * AuthorSearchResults, are cached, and rebuild the button rows. Apply closes the screen and hands
 * controller.Filter to FilterApplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Search.FilterPanel;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Slider;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Search.Filters;
using MPCommon.Messages;
using UnityEngine;
using UnityEngine.UIElements;
using Caliburn.Micro;

namespace Sydenor.UI.UIToolkit.Search.RouteSearch
{
    /// <summary>
    /// The screen keeps only view references and cached search results; the filter being edited
    /// lives in the controller and is read back from controller.Filter after every change.
    /// </summary>
    public class RouteSearchFiltersScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Builds one SearchFilterButton per tag from the given groups, in input order, and keeps
        /// them both per category and in one flat AllButtons list. Each category also gets one
        /// expand button that starts hidden and that UpdateTags later shows and labels.
        /// </summary>
        private class TagCategories
        {
            public List<(string Slug, string
                    Name, List<SearchFilterButton> Tags, SearchFilterButton ExpandButton)>
                Categories { get; } =
                new();

            public List<SearchFilterButton> AllButtons { get; } = new();

            public TagCategories(IReadOnlyList<SearchTagGroup> tags)
            {
                foreach (var group in tags)
                {
                    // The category is a value tuple, so ExpandButton must be filled in before
                    // Categories.Add: the list stores a copy, and later assignments to this local
                    // would not reach it. The Tags list is a reference and is shared with the
                    // stored copy.
                    var tagCategory = (Slug: group.Slug, Name: group.Name,
                        Tags: new List<SearchFilterButton>(), ExpandButton: (SearchFilterButton) null);

                    foreach (var tag in group.Tags)
                    {
                        // The tag slug is also the lookup name for the icon; when no sprite exists
                        // under that name the button is built with a null icon.
                        var tagButton = new SearchFilterButton(tag.Slug, tag.Name, tag.Slug,
                            TryGetAutoIcon(tag.Slug));
                        // Only the tag whose slug is exactly "enhanced" carries the new marker;
                        // the groups reaching this constructor come from
                        // EnhancedRoutesTag.AddToGroups in PopulateTags.
                        tagButton.SetNewTag(tag.Slug == "enhanced");

                        AllButtons.Add(tagButton);
                        tagCategory.Tags.Add(tagButton);
                    }

                    // The "+1" text is only a starting value: UpdateTags sets the real hidden
                    // count in the same step that makes this button visible.
                    tagCategory.ExpandButton = new SearchFilterButton("expand",
                        "+1", string.Empty);
                    tagCategory.ExpandButton.SetDisplay(false);

                    Categories.Add(tagCategory);
                }
            }
        }

        /// <summary>
        /// Fixed name reported for this screen.
        /// </summary>
        public override string AnalyticName
        {
            get { return "route-search-filters"; }
        }

        protected override bool ApplySafeRightOffset => true;

        /// <summary>
        /// Row limits for the country and author results; when more results arrive, one of these
        /// slots goes to an expand button (see UpdateCountry and UpdateAuthors).
        /// </summary>
        private const int MaxCountriesToShow = 4;
        private const int MaxAuthorsToShow = 6;
        /// <summary>
        /// Slug of the tag category whose buttons are hidden, and whose selected tags are dropped,
        /// when the filter reports that terrain tags should be disabled.
        /// </summary>
        private const string TerrainCategorySlug = "terrain";

        /// <summary>
        /// Ranges in filter data units. The distance bounds are converted to and from the 0..1
        /// slider by FilterDataConvertor, while the grade ranges are the grade sliders' own limits.
        /// A value at either end of a range is stored as null, meaning that side has no bound.
        /// </summary>
        private static readonly (int, int) DistanceRange = (0, 150_000);
        private static readonly (int, int) AvgGradeRange = (-15, 25);
        private static readonly (int, int) MaxGradeRange = (-10, 30);
        /// <summary>
        /// Breakpoints for the elevation slider: FilterDataConvertor converts between slider
        /// position and elevation through this array, and its first and last entries act as the
        /// open ends, as DistanceRange does for distance.
        /// </summary>
        private static readonly int[] AscendedSliderMapping = { 0, 150, 500, 1500, 3000 };

        /// <summary>
        /// Set once in CreateController; holds the RouteFilterData being edited and runs the
        /// country and author searches.
        /// </summary>
        private RouteSearchFiltersController controller;
        /// <summary>
        /// Resolved in Init, and needed before UpdateValues, because buttons for already selected
        /// authors are built with it.
        /// </summary>
        private IUserProfileManager userProfileManager;

        private ScrollView scrollView;
        private MinMaxSlider distanceSlider;
        private IntegerFieldContainer distanceMinField;
        private IntegerFieldContainer distanceMaxField;
        private MinMaxSlider elevationSlider;
        private IntegerFieldContainer elevationMinField;
        private IntegerFieldContainer elevationMaxField;
        private VisualElement gradeSectionHeader;
        private Label gradeSectionExpandLabel;
        private VisualElement gradeSectionExpandIcon;
        private VisualElement avgGradeSubSection;
        private MinMaxSlider avgGradeSlider;
        private IntegerFieldContainer avgGradeMinField;
        private IntegerFieldContainer avgGradeMaxField;
        private VisualElement maxGradeSubSection;
        private MinMaxSlider maxGradeSlider;
        private IntegerFieldContainer maxGradeMinField;
        private IntegerFieldContainer maxGradeMaxField;
        private VisualElement categories;
        private VisualTreeAsset categoryItemTemplate;
        private VisualElement terrainCategoryButtons;
        private VisualElement terrainCategoryUnavailableMessage;
        private Toggle includeCommunityToggle;
        private Toggle includeNonArToggle;
        private Toggle includeRiddenToggle;
        private TextFieldContainer countryField;
        private VisualElement countrySelected;
        private VisualElement countryResults;
        private Label countryNoResults;
        private Label countryMoreChars;
        private Button countryClearButton;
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
        /// Null until PopulateTags runs; UpdateTags and UpdateTerrainCategoryAvailability
        /// dereference it, so it must be built before UpdateValues.
        /// </summary>
        private TagCategories tags;

        /// <summary>
        /// Latest answers from the two searches, reused whenever selections change so the result
        /// rows are redrawn without a new search. The country result starts null, which
        /// UpdateCountry treats as no results; the author result starts in State.None, so
        /// UpdateAuthors gets a value even before any search has answered.
        /// </summary>
        private IReadOnlyList<CountryIso3166> lastCountrySearchResult;
        private RouteSearchFiltersController.AuthorSearchResults lastAuthorSearchResult =
            new(RouteSearchFiltersController.AuthorSearchResults.State.None);

        /// <summary>
        /// Texts shown in empty range fields, where an empty field means an open bound; the maximum
        /// texts end in "+" for that reason. Distance and elevation maxima depend on the user's
        /// unit system, and the grade texts match AvgGradeRange and MaxGradeRange.
        /// </summary>
        private string MinDistancePlaceholder => "0";

        private string MaxDistancePlaceholder =>
            UnitSystem == global::PeldaRia.Utils.Units.UnitSystem.Metric ? "150+" : "93+";

        private string MinElevationPlaceholder => "0";

        private string MaxElevationPlaceholder =>
            UnitSystem == global::PeldaRia.Utils.Units.UnitSystem.Metric ? "3000+" : "9800+";

        private string MinAvgGradePlaceholder => "-15";

        private string MaxAvgGradePlaceholder => "25+";

        private string MinMaxGradePlaceholder => "-10";

        private string MaxMaxGradePlaceholder => "30+";

        /// <summary>
        /// Invoked only by the Apply button, with controller.Filter; closing through the close
        /// button, the background or Escape does not call it.
        /// </summary>
        public Action<RouteFilterData> FilterApplied { get; set; }

        /// <summary>
        /// Adds the controller component to this GameObject and keeps the typed reference in the
        /// field that every handler uses.
        /// </summary>
        protected override UitkScreenController CreateController()
        {
            return controller = gameObject.AddComponent<RouteSearchFiltersController>();
        }

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        /// <summary>
        /// Finds each element by name with AssertQ and wires the handlers. Only fixed wiring
        /// happens here; tag buttons and the country and author rows depend on data and are built
        /// later in PopulateTags, UpdateCountry and UpdateAuthors.
        /// </summary>
        protected override void LoadViews()
        {
            base.LoadViews();

            scrollView = root.AssertQ<ScrollView>();
            var distanceSection = root.AssertQ("DistanceSection");
            distanceSlider = distanceSection.AssertQ<MinMaxSlider>("Slider");
            distanceMinField = new IntegerFieldContainer(distanceSection.AssertQ("MinContainer"));
            distanceMaxField = new IntegerFieldContainer(distanceSection.AssertQ("MaxContainer"));
            var elevationSection = root.AssertQ("ElevationSection");
            elevationSlider = elevationSection.AssertQ<MinMaxSlider>("Slider");
            elevationMinField = new IntegerFieldContainer(elevationSection.AssertQ("MinContainer"));
            elevationMaxField = new IntegerFieldContainer(elevationSection.AssertQ("MaxContainer"));
            var gradeSection = root.AssertQ("GradeSection");
            gradeSectionHeader = gradeSection.AssertQ("Header");
            gradeSectionExpandLabel = gradeSectionHeader.AssertQ<Label>("ExpandLabel");
            gradeSectionExpandIcon = gradeSectionHeader.AssertQ("ExpandIcon");
            avgGradeSubSection = gradeSection.AssertQ("Average");
            avgGradeSlider = avgGradeSubSection.AssertQ<MinMaxSlider>("Slider");
            avgGradeMinField = new IntegerFieldContainer(avgGradeSubSection.AssertQ("MinContainer"));
            avgGradeMaxField = new IntegerFieldContainer(avgGradeSubSection.AssertQ("MaxContainer"));
            maxGradeSubSection = gradeSection.AssertQ("Maximum");
            maxGradeSlider = maxGradeSubSection.AssertQ<MinMaxSlider>("Slider");
            maxGradeMinField = new IntegerFieldContainer(maxGradeSubSection.AssertQ("MinContainer"));
            maxGradeMaxField = new IntegerFieldContainer(maxGradeSubSection.AssertQ("MaxContainer"));
            var categoriesSection = root.AssertQ("CategoriesSection");
            categories = categoriesSection.AssertQ("Categories");
            // The Category element serves only as a template: PopulateTags clones it once per tag
            // group.
            categoryItemTemplate = categoriesSection.AssertQ("Category").GetTemplate();
            var optionsSection = root.AssertQ("OptionsSection");
            var includeCommunitySection = optionsSection.AssertQ("IncludeCommunity");
            includeCommunityToggle = includeCommunitySection.AssertQ<Toggle>();
            var includeNonArSection = optionsSection.AssertQ("IncludeNonAr");
            includeNonArToggle = includeNonArSection.AssertQ<Toggle>();
            var includeRiddenSection = optionsSection.AssertQ("IncludeRidden");
            includeRiddenToggle = includeRiddenSection.AssertQ<Toggle>();
            var countrySection = root.AssertQ("CountrySection");
            countryField = new TextFieldContainer(countrySection.AssertQ("SearchContainer"));
            countrySelected = countrySection.AssertQ("Selected");
            countryResults = countrySection.AssertQ("Results");
            countryNoResults = countrySection.AssertQ<Label>("NoResults");
            countryMoreChars = countrySection.AssertQ<Label>("MoreChars");
            countryClearButton = countrySection.AssertQ<Button>("ClearButton");
            var authorSection = root.AssertQ("AuthorSection");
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
            var buttonsSection = root.AssertQ("ButtonsSection");
            applyButton = buttonsSection.AssertQ<Button>("Apply");
            clearButton = buttonsSection.AssertQ<Button>("Clear");

            // The grade section starts collapsed; a header click calls ExpandGradeSection with no
            // argument, which flips the current state, and Init may open it again when the filter
            // restricts slope.
            ExpandGradeSection(false);
            gradeSectionHeader.Clicked(() => ExpandGradeSection());

            // due to user's unit system, we need to manually set suffixes

            string distanceUnit = FilterDataConvertor.GetDistanceUnit(UnitSystem);
            distanceMinField.Root.AssertQ<Label>("Unit").text = distanceUnit;
            distanceMaxField.Root.AssertQ<Label>("Unit").text = distanceUnit;
            distanceMinField.PlaceholderText = MinDistancePlaceholder;
            distanceMaxField.PlaceholderText = MaxDistancePlaceholder;
            // These sliders are always used as relative sliders.
            // We set low and high limit to 0 and 1 but convert these to absolute number ourselves.
            distanceSlider.lowLimit = 0;
            distanceSlider.highLimit = 1;
            // Slider and both fields each get a handler, and each handler rewrites the other two
            // controls so all three agree with the filter.
            distanceSlider.RegisterValueChangedCallback(DistanceSliderChanged);
            distanceSlider.HandleNavigationFocus();
            distanceMinField.OnChanged = DistanceMinFieldChanged;
            distanceMaxField.OnChanged = DistanceMaxFieldChanged;
            string ascendedUnit = FilterDataConvertor.GetAscendedUnit(UnitSystem);
            elevationMinField.Root.AssertQ<Label>("Unit").text = ascendedUnit;
            elevationMaxField.Root.AssertQ<Label>("Unit").text = ascendedUnit;
            elevationMinField.PlaceholderText = MinElevationPlaceholder;
            elevationMaxField.PlaceholderText = MaxElevationPlaceholder;
            elevationSlider.lowLimit = 0;
            elevationSlider.highLimit = 1;
            elevationSlider.RegisterValueChangedCallback(ElevationSliderChanged);
            elevationSlider.HandleNavigationFocus();
            elevationMinField.OnChanged = ElevationMinFieldChanged;
            elevationMaxField.OnChanged = ElevationMaxFieldChanged;
            avgGradeMinField.PlaceholderText = MinAvgGradePlaceholder;
            avgGradeMaxField.PlaceholderText = MaxAvgGradePlaceholder;
            // The grade sliders are absolute: their limits are the grade ranges themselves, so
            // slider values equal filter values with no conversion.
            avgGradeSlider.lowLimit = AvgGradeRange.Item1;
            avgGradeSlider.highLimit = AvgGradeRange.Item2;
            avgGradeSlider.RegisterValueChangedCallback(AvgGradeSliderChanged);
            avgGradeSlider.HandleNavigationFocus();
            avgGradeMinField.OnChanged = AvgGradeMinFieldChanged;
            avgGradeMaxField.OnChanged = AvgGradeMaxFieldChanged;
            maxGradeMinField.PlaceholderText = MinMaxGradePlaceholder;
            maxGradeMaxField.PlaceholderText = MaxMaxGradePlaceholder;
            maxGradeSlider.lowLimit = MaxGradeRange.Item1;
            maxGradeSlider.highLimit = MaxGradeRange.Item2;
            maxGradeSlider.RegisterValueChangedCallback(MaxGradeSliderChanged);
            maxGradeSlider.HandleNavigationFocus();
            maxGradeMinField.OnChanged = MaxGradeMinFieldChanged;
            maxGradeMaxField.OnChanged = MaxGradeMaxFieldChanged;
            // Each toggle writes its own flag into the filter; the ridden toggle is inverted, so
            // on is stored as ExcludeRiddenRoutes false.
            includeCommunityToggle.Toggled(SetCommunityRoutes, "includecommunity");
            includeNonArToggle.Toggled(SetNonArRoutes, "includenonar");
            includeRiddenToggle.Toggled(SetIncludeRiddenRoutes, "includeridden");
            // Every change of the country text starts a search with the untrimmed text, and the
            // answer comes back through CountrySearchResults; author text goes through
            // OnAuthorFieldChanged, which trims it first.
            countryField.RegisterValueChangedCallback(evt => controller.SearchCountries(evt.newValue));
            countryField.PlaceholderText = I18n.Get("SearchHomeTabCountriesFieldPlaceholder");
            countryClearButton.Clicked(() =>
            {
                countryField.Text = string.Empty;
                Focus(countryField.Root);
            });
            // Hint and clear button start hidden; UpdateCountry shows them once there is text in
            // the field.
            countryMoreChars.SetDisplay(false);
            countryClearButton.SetDisplay(false);
            authorField.RegisterValueChangedCallback(OnAuthorFieldChanged);
            authorField.PlaceholderText = I18n.Get("SearchHomeTabAuthorsFieldPlaceholder");
            // Friends and Me each set their own filter flag, and selecting either also switches
            // community routes on.
            authorFriends.SelectionChanged = (_, selected) => SetAuthorFriends(selected);
            authorMe.SelectionChanged = (_, selected) => SetAuthorMe(selected);
            authorClearButton.Clicked(() =>
            {
                authorField.Text = string.Empty;
                Focus(authorField.Root);
            });
            authorMoreChars.SetDisplay(false);
            authorClearButton.SetDisplay(false);
            // Background, close button and Escape only close; the filter reaches FilterApplied
            // only through Apply.
            clickBackground.Clicked(() => Close());
            closeButton.Clicked(Close);
            // Close runs before FilterApplied, so the listener receives controller.Filter as it
            // stood at the click.
            applyButton.Clicked(() =>
            {
                Close();
                FilterApplied?.Invoke(controller.Filter);
            }, "applyfilters");
            // Resets the filter in the controller and reloads every control from it; cached search
            // results are kept and redrawn against the reset selections.
            clearButton.Clicked(() =>
            {
                controller.ResetFilter();
                UpdateValues();
            }, "clearfilters");
        }

        /// <summary>
        /// Escape closes the same way the close button does, without reporting the filter.
        /// </summary>
        public override void OnEscape()
        {
            Close();
        }

        /// <summary>
        /// Order matters: the profile manager must exist before UpdateValues builds author buttons,
        /// the filter must be set before anything reads it, and PopulateTags must run before
        /// UpdateValues because UpdateTags walks the categories built there. The grade section
        /// opens only when the incoming filter's AffectsSlope is true.
        /// </summary>
        public void Init(RouteFilterData filterState, IReadOnlyList<SearchTagGroup> tags)
        {
            userProfileManager = IoC.Get<IUserProfileManager>();

            controller.Filter = filterState;

            PopulateTags(tags);
            UpdateValues();

            ExpandGradeSection(controller.Filter.AffectsSlope);

            ReScan(); // called because values might have been updated and new rows need to be created.
        }

        // during initialization we need to store the initial call even if its empty otherwise the first response might not be shown
        public void CountrySearchResults(IReadOnlyList<CountryIso3166> searchResult)
        {
            lastCountrySearchResult = searchResult;
            UpdateCountry(controller.Filter.Countries, lastCountrySearchResult);
        }

        /// <summary>
        /// Caches the answer and rebuilds the author rows against the current selections and the
        /// friends and me flags.
        /// </summary>
        public void AuthorSearchResults(RouteSearchFiltersController.AuthorSearchResults searchResult)
        {
            lastAuthorSearchResult = searchResult;
            UpdateAuthors(controller.Filter.Authors, controller.Filter.CreatedByFriends,
                controller.Filter.CreatedByMe, lastAuthorSearchResult);
        }

        /// <summary>
        /// Pushes controller.Filter into every control without raising change events. A null bound
        /// puts the slider thumb at its range end and leaves the field empty so its placeholder
        /// shows; for example a distance of (null, 50000) puts the low thumb at the relative
        /// position of 0 and leaves the minimum field blank.
        /// </summary>
        private void UpdateValues()
        {
            distanceSlider.SetValueWithoutNotify(new Vector2(
                FilterDataConvertor.ConvertToRelative(DistanceRange.Item1, DistanceRange.Item2,
                    controller.Filter.Distance.Item1 ?? DistanceRange.Item1),
                FilterDataConvertor.ConvertToRelative(DistanceRange.Item1, DistanceRange.Item2,
                    controller.Filter.Distance.Item2 ?? DistanceRange.Item2)));
            // Fields show user units: the stored data value is converted with
            // ConvertDistanceToUser for the current UnitSystem, while the slider works from the
            // data value itself.
            distanceMinField.SetValueWithoutNotify(controller.Filter.Distance.Item1 == null
                ? (int?)null
                : FilterDataConvertor.ConvertDistanceToUser(controller.Filter.Distance.Item1.Value, UnitSystem));
            distanceMaxField.SetValueWithoutNotify(controller.Filter.Distance.Item2 == null
                ? (int?)null
                : FilterDataConvertor.ConvertDistanceToUser(controller.Filter.Distance.Item2.Value, UnitSystem));
            elevationSlider.SetValueWithoutNotify(new Vector2(
                FilterDataConvertor.ConvertToRelative(AscendedSliderMapping,
                    controller.Filter.Ascended.Item1 ?? AscendedSliderMapping[0]),
                FilterDataConvertor.ConvertToRelative(AscendedSliderMapping,
                    controller.Filter.Ascended.Item2 ?? AscendedSliderMapping[^1])));
            elevationMinField.SetValueWithoutNotify(controller.Filter.Ascended.Item1 == null
                ? (int?)null
                : FilterDataConvertor.ConvertAscendedToUser(controller.Filter.Ascended.Item1.Value, UnitSystem));
            elevationMaxField.SetValueWithoutNotify(controller.Filter.Ascended.Item2 == null
                ? (int?)null
                : FilterDataConvertor.ConvertAscendedToUser(controller.Filter.Ascended.Item2.Value, UnitSystem));
            // Slope values go straight into the grade sliders and fields, since both use the same
            // scale as the filter.
            avgGradeSlider.SetValueWithoutNotify(new Vector2(
                controller.Filter.AvgSlope.Item1 ?? AvgGradeRange.Item1,
                controller.Filter.AvgSlope.Item2 ?? AvgGradeRange.Item2));
            avgGradeMinField.SetValueWithoutNotify(controller.Filter.AvgSlope.Item1 == null
                ? (int?)null
                : controller.Filter.AvgSlope.Item1.Value);
            avgGradeMaxField.SetValueWithoutNotify(controller.Filter.AvgSlope.Item2 == null
                ? (int?)null
                : controller.Filter.AvgSlope.Item2.Value);
            maxGradeSlider.SetValueWithoutNotify(new Vector2(
                controller.Filter.MaxSlope.Item1 ?? MaxGradeRange.Item1,
                controller.Filter.MaxSlope.Item2 ?? MaxGradeRange.Item2));
            maxGradeMinField.SetValueWithoutNotify(controller.Filter.MaxSlope.Item1 == null
                ? (int?)null
                : controller.Filter.MaxSlope.Item1.Value);
            maxGradeMaxField.SetValueWithoutNotify(controller.Filter.MaxSlope.Item2 == null
                ? (int?)null
                : controller.Filter.MaxSlope.Item2.Value);
            UpdateTags(controller.Filter.SelectedTags);
            // Terrain buttons are shown unless the filter says terrain tags should be disabled, in
            // which case the unavailable message shows instead.
            UpdateTerrainTags(!controller.Filter.ShouldDisableTerrainTags);
            includeCommunityToggle.SetValueWithoutNotify(controller.Filter.IncludeCommunityRoutes);
            includeNonArToggle.SetValueWithoutNotify(controller.Filter.IncludeNonArRoutes);
            // The toggle shows inclusion, so the stored exclusion flag is negated.
            includeRiddenToggle.SetValueWithoutNotify(!controller.Filter.ExcludeRiddenRoutes);
            // it is possible that user navigated to the filter screen before results have been returned
            // such navigated updates would not be ignored
            UpdateCountry(controller.Filter.Countries, lastCountrySearchResult);
            UpdateAuthors(controller.Filter.Authors, controller.Filter.CreatedByFriends,
                controller.Filter.CreatedByMe, lastAuthorSearchResult);
        }

        /// <summary>
        /// Rebuilds the tag area from scratch: EnhancedRoutesTag.AddToGroups adjusts the given
        /// groups, TagCategories makes the buttons, and each group gets a cloned template holding
        /// its title, its tag buttons and, last, its expand button. Each tag button toggles itself
        /// through ToggleTag.
        /// </summary>
        private void PopulateTags(IReadOnlyList<SearchTagGroup> tagData)
        {
            categories.Clear();

            tags = new TagCategories(EnhancedRoutesTag.AddToGroups(tagData));

            foreach (var category in tags.Categories)
            {
                var categoryElement = categoryItemTemplate.CloneTree();
                categoryElement.AssertQ<Label>("Title").text = category.Name;
                var buttons = categoryElement.AssertQ("Buttons");

                buttons.Clear();

                foreach (var button in category.Tags)
                {
                    button.SelectionChanged = (_, _) => ToggleTag(button);
                    buttons.Add(button.Root);
                }

                buttons.Add(category.ExpandButton.Root);

                categories.Add(categoryElement);

                // The terrain container and its message are kept for UpdateTerrainTags; if no
                // group has the terrain slug they are not set, and the null-conditional calls
                // there skip them.
                if (category.Slug == TerrainCategorySlug)
                {
                    terrainCategoryButtons = buttons;
                    terrainCategoryUnavailableMessage =
                        categoryElement.AssertQ("UnavailableMessage");
                }
            }
        }

        /// <summary>
        /// Syncs each tag button's selection with the filter, then shortens long categories.
        /// Categories with fewer than six tags show everything; otherwise every selected tag stays
        /// visible, unselected tags fill up to five visible, and the rest hide behind the expand
        /// button.
        /// </summary>
        private void UpdateTags(IReadOnlyList<string> selectedTags)
        {
            foreach (var tagCategory in tags.Categories)
            {
                // all matched tags
                tagCategory.Tags.ForEach(x => x.Selected = selectedTags.Contains(x.Slug));
                tagCategory.Tags.ForEach(x => x.SetDisplay(true));
                tagCategory.ExpandButton.SetDisplay(false);

                if (tagCategory.Tags.Count < 6)
                    continue;

                // hide overflowing tags
                var visibleSelected = tagCategory.Tags.Count(x => x.Selected);
                var potentiallyHidden = tagCategory.Tags.Where(x => !x.Selected)
                    .Skip(5 - visibleSelected).ToList();

                // Hiding a single tag would only swap it for a "+1" button in the same slot, so
                // all stay visible; six tags with none selected give exactly one candidate and
                // land here.
                if (potentiallyHidden.Count <= 1) continue;

                potentiallyHidden.ForEach(x => x.SetDisplay(false));
                tagCategory.ExpandButton.SetDisplay(true);
                tagCategory.ExpandButton.Text = $"+{potentiallyHidden.Count}";
                // The handler is assigned anew on every update, replacing the closure over the
                // previous candidate list. Clicking shows the hidden tags, moves focus to the
                // first of them and hides the expand button.
                tagCategory.ExpandButton.SelectionChanged = (_, _) =>
                {
                    potentiallyHidden.ForEach(x => x.SetDisplay(true));
                    Focus(potentiallyHidden.First().Root);
                    tagCategory.ExpandButton.SetDisplay(false);
                };
            }
        }

        private void UpdateTerrainTags(bool terrainTagsEnabled)
        {
            terrainCategoryButtons?.SetDisplay(terrainTagsEnabled);
            terrainCategoryUnavailableMessage?.SetDisplay(!terrainTagsEnabled);
        }

        /// <summary>
        /// Runs after every elevation change. When the filter now disables terrain tags, each
        /// selected terrain tag is toggled off through ToggleTag, which clears it from the filter
        /// as well as the button, and then the terrain area's visibility is updated.
        /// </summary>
        private void UpdateTerrainCategoryAvailability()
        {
            bool shouldDisableTerrainTags = controller.Filter.ShouldDisableTerrainTags;

            if (shouldDisableTerrainTags)
            {
                // FirstOrDefault over a list of value tuples returns a default tuple whose Tags is
                // null when no terrain category exists, so the ?? supplies an empty list and the
                // loop does nothing.
                foreach (var terrainTag in tags.Categories.FirstOrDefault(x => x.Slug == TerrainCategorySlug).Tags ??
                                           new())
                {
                    if (terrainTag.Selected)
                    {
                        ToggleTag(terrainTag);
                    }
                }
            }

            UpdateTerrainTags(!shouldDisableTerrainTags);
        }

        /// <summary>
        /// Rebuilds both country rows from scratch: selected countries first, then search results
        /// not already selected. toFocus, compared by TwoLetterCode, marks the country whose new
        /// button should take focus, so after a toggle focus follows the country as it moves
        /// between the rows.
        /// </summary>
        private void UpdateCountry(IReadOnlyList<CountryIso3166> selectedCountries, IReadOnlyList<CountryIso3166> searchResults, CountryIso3166 toFocus = null)
        {
            countrySelected.Clear();
            countryResults.Clear();
            
            SearchFilterButton buttonToFocus = null;
            var searchText = countryField.Text.Trim();
            
            // The hints use the trimmed text: one character asks for more, two or more with no
            // results shows the empty message. The clear button checks the untrimmed text, so
            // whitespace alone still shows it.
            countryNoResults.SetDisplay(searchText.Length >= 2 && (searchResults == null || searchResults.Count == 0));
            countryMoreChars.SetDisplay(searchText.Length > 0 && searchText.Length < 2);
            countryClearButton.SetDisplay(countryField.Text.Length > 0);

            foreach (var country in selectedCountries)
            {
                var button = new SearchFilterButton("country-" + country.TwoLetterCode, country.Translate(),
                    "country-" + country.TwoLetterCode, country.CreateSprite())
                {
                    Selected = true
                };
                // Selected buttons react to a click on their Root rather than to SelectionChanged;
                // either way ToggleCountry removes the country from the filter and rebuilds both
                // rows.
                button.Root.Clicked(() => ToggleCountry(country));
                countrySelected.Add(button.ButtonElement);

                if (country.TwoLetterCode == toFocus?.TwoLetterCode)
                {
                    buttonToFocus = button;
                }
            }
            
            countrySelected.SetDisplay(selectedCountries.Count > 0);

            // With no results there is nothing to list, so scrolling, ReScan and the focus step
            // below are skipped; the selected row is already drawn.
            if (searchResults == null || searchResults.Count == 0)
            {
                return;
            }
            
            var filteredResults = searchResults.Where(x => !selectedCountries.Any(c => c.TwoLetterCode == x.TwoLetterCode)).ToList();
            var createdButtons = new List<SearchFilterButton>();

            foreach (var country in filteredResults)
            {
                var button = new SearchFilterButton(
                    "country-" + country.TwoLetterCode, 
                    country.Translate(),
                    "country-" + country.TwoLetterCode, 
                    country.CreateSprite());
                button.SelectionChanged = (_, _) => ToggleCountry(country);
                countryResults.Add(button.ButtonElement);
                createdButtons.Add(button);

                if (country.TwoLetterCode == toFocus?.TwoLetterCode)
                {
                    buttonToFocus = button;
                }
            }
            
            countryResults.SetDisplay(filteredResults.Count > 0);

            // Example: six remaining results against MaxCountriesToShow 4: Skip(3) hides three
            // buttons and the expand button reads "+3", so three countries plus the button fill
            // four slots.
            if (filteredResults.Count > MaxCountriesToShow)
            {
                var buttonsToHide = createdButtons.Skip(MaxCountriesToShow - 1).ToList();
                buttonsToHide.ForEach(x => x.SetDisplay(false));

                var expandButton =
                    new SearchFilterButton("expand", $"+{filteredResults.Count - MaxCountriesToShow + 1}",
                        string.Empty);
                expandButton.SelectionChanged = (_, _) =>
                {
                    buttonsToHide.ForEach(x => x.SetDisplay(true));
                    Focus(buttonsToHide.First().ButtonElement);
                    expandButton.SetDisplay(false);
                };
                countryResults.Add(expandButton.ButtonElement);
            }

            // Brings the rebuilt results row into view.
            scrollView.ScrollToWithMargin(countryResults, Vector2.zero, Vector2.zero);

            ReScan(); // called because button list was added.

            if (buttonToFocus != null)
            {
                Focus(buttonToFocus.ButtonElement);
            }
        }

        /// <summary>
        /// The author hint asks for more text below three trimmed characters, where countries use
        /// two. The trimmed text goes to the controller, and its answer returns through
        /// AuthorSearchResults.
        /// </summary>
        private void OnAuthorFieldChanged(ChangeEvent<string> evt)
        {
            var text = evt.newValue.Trim();
            authorMoreChars.SetDisplay(text.Length > 0 && text.Length < 3);
            authorClearButton.SetDisplay(evt.newValue.Length > 0);
            controller.SearchAuthors(text);
        }

        /// <summary>
        /// Same layout as UpdateCountry for authors identified by string id: Friends and Me mirror
        /// their flags, selected authors come first, then results not already selected. The
        /// no-results label appears only when the state is ResultsReady with zero results, so any
        /// other state shows nothing.
        /// </summary>
        private void UpdateAuthors(IReadOnlyList<string> selectedAuthors, bool createdByFriends, bool createdByMe,
            RouteSearchFiltersController.AuthorSearchResults searchResults, string toFocus = null)
        {
            authorFriends.Selected = createdByFriends;
            authorMe.Selected = createdByMe;
            authorSelected.Clear();
            authorResults.Clear();
            authorNoResults.SetDisplay(searchResults.Count == 0 &&
                                       searchResults.ResultState == RouteSearchFiltersController.AuthorSearchResults
                                           .State.ResultsReady);

            AuthorFilterButton buttonToFocus = null;

            // IMPORTANT: this could potentially be an issue with 100+ authors. Descoped for now.
            foreach (var author in selectedAuthors)
            {
                // Selected authors are known only by id, so their buttons get the profile manager
                // from Init, while result buttons are built from the search result itself.
                var button = new AuthorFilterButton(author, userProfileManager)
                {
                    Selected = true
                };
                button.SelectionChanged = (_, _) => ToggleAuthor(author);
                authorSelected.Add(button.ButtonElement);

                if (author == toFocus)
                {
                    buttonToFocus = button;
                }
            }
            
            authorSelected.SetDisplay(selectedAuthors.Count > 0);

            if (searchResults == null || searchResults.Count == 0)
            {
                return;
            }
            
            // IMPORTANT: this could potentially be an issue with 100+ authors. Descoped for now.
            var filteredResults = searchResults.Where(x => !selectedAuthors.Contains(x.FirebaseUid)).ToList();
            var createdButtons = new List<AuthorFilterButton>();

            foreach (var author in filteredResults)
            {
                var button = new AuthorFilterButton(author);
                button.SelectionChanged = (_, _) => ToggleAuthor(author.FirebaseUid);
                authorResults.Add(button.ButtonElement);
                createdButtons.Add(button);
                
                if (author.FirebaseUid == toFocus)
                {
                    buttonToFocus = button;
                }
            }
            
            authorResults.SetDisplay(filteredResults.Count > 0);

            // Example: ten remaining results against MaxAuthorsToShow 6: Skip(5) hides five
            // buttons and the expand button reads "+5", so five authors plus the button fill six
            // slots.
            if (filteredResults.Count > MaxAuthorsToShow)
            {
                var buttonsToHide = createdButtons.Skip(MaxAuthorsToShow - 1).ToList();
                buttonsToHide.ForEach(x => x.SetDisplay(false));

                var expandButton =
                    new SearchFilterButton("expand", $"+{filteredResults.Count - MaxAuthorsToShow + 1}",
                        string.Empty);
                expandButton.SelectionChanged = (_, _) =>
                {
                    buttonsToHide.ForEach(x => x.SetDisplay(true));
                    Focus(buttonsToHide.First().ButtonElement);
                    expandButton.SetDisplay(false);
                };
                authorResults.Add(expandButton.ButtonElement);
            }

            // Should generally be after a layout event, but not guaranteed.
            authorResults.schedule.Execute(() => scrollView.ScrollToWithMargin(authorResults, Vector2.zero, Vector2.zero)).ExecuteLater(100);

            ReScan(); // called because button list was added.

            if (buttonToFocus != null)
            {
                Focus(buttonToFocus.ButtonElement);
            }
        }

        /// <summary>
        /// Called by the toggle and by author selections; writing the toggle without notify keeps
        /// it in step when the change comes from elsewhere, without calling this method again.
        /// </summary>
        private void SetCommunityRoutes(bool enable)
        {
            controller.Filter = controller.Filter.WithCommunityRoutes(enable, false);
            includeCommunityToggle.SetValueWithoutNotify(enable);
        }

        private void SetNonArRoutes(bool enable)
        {
            controller.Filter = controller.Filter.With(includeNonArRoutes: enable);
            includeNonArToggle.SetValueWithoutNotify(enable);
        }

        private void SetIncludeRiddenRoutes(bool include)
        {
            controller.Filter = controller.Filter.With(excludeRiddenRoutes: !include);
            includeRiddenToggle.SetValueWithoutNotify(include);
        }

        /// <summary>
        /// Selecting friends' routes forces community routes on; deselecting leaves the community
        /// setting unchanged.
        /// </summary>
        private void SetAuthorFriends(bool selected)
        {
            controller.Filter = controller.Filter.With(createdByFriends: selected);

            if (selected)
            {
                SetCommunityRoutes(true);
            }

            authorFriends.Selected = selected;
        }

        /// <summary>
        /// Same rule as SetAuthorFriends, for the user's own routes.
        /// </summary>
        private void SetAuthorMe(bool selected)
        {
            controller.Filter = controller.Filter.With(createdByMe: selected);

            if (selected)
            {
                SetCommunityRoutes(true);
            }

            authorMe.Selected = selected;
        }

        /// <summary>
        /// Loads a sprite named after the tag from a fixed Resources folder; Unity's Resources.Load
        /// gives null when no such sprite exists, and a null or empty tag returns null with no
        /// lookup.
        /// </summary>
        public static Sprite TryGetAutoIcon(string filterTag)
        {
            if (string.IsNullOrEmpty(filterTag))
                return null;

            return Resources.Load<Sprite>("Images/Design3/Filtering/TagIcons/" + filterTag);
        }

        /// <summary>
        /// Flips the button first, then edits a copy of the filter's tag list to match and stores
        /// it with With(tags:). List.Remove drops only the first matching slug.
        /// </summary>
        private void ToggleTag(SearchFilterButton button)
        {
            button.Selected = !button.Selected;
            var selectedTags = controller.Filter.SelectedTags.ToList();
            if (button.Selected)
            {
                selectedTags.Add(button.Slug);
            }
            else
            {
                selectedTags.Remove(button.Slug);
            }

            controller.Filter = controller.Filter.With(tags: selectedTags);
        }

        /// <summary>
        /// Countries are matched by TwoLetterCode rather than by reference, so a search result
        /// equal to a selected country toggles it off, and RemoveAll also clears any duplicates.
        /// </summary>
        private void ToggleCountry(CountryIso3166 country)
        {
            var countries = controller.Filter.Countries.ToList();
            if (countries.Any(x => x.TwoLetterCode == country.TwoLetterCode))
            {
                countries.RemoveAll(x => x.TwoLetterCode == country.TwoLetterCode);
            }
            else
            {
                countries.Add(country);
            }

            controller.Filter = controller.Filter.With(countries: countries);
            
            // if user was typing at the same time a search result returned, we might miss showing this result, so we store last returned result and show it instead.
            UpdateCountry(controller.Filter.Countries, lastCountrySearchResult, country);
        }

        /// <summary>
        /// Adds or removes the id. When an add leaves exactly one author, community routes are
        /// switched on; adding a second author does not reapply this, so a community setting turned
        /// off after the first add stays off. The toggled id is passed as toFocus so focus follows
        /// its button.
        /// </summary>
        private void ToggleAuthor(string author)
        {
            var authors = controller.Filter.Authors.ToList();
            var removed = authors.Contains(author);
            if (removed)
            {
                authors.Remove(author);
            }
            else
            {
                authors.Add(author);
            }

            controller.Filter = controller.Filter.With(authors: authors);

            // We set as community route when not included yet and author filtering was enabled
            if (!removed && controller.Filter.Authors.Count == 1)
            {
                SetCommunityRoutes(true);
            }

            // if user was typing at the same time a search result returned, we might miss showing this result, so we store last returned result and show it instead.
            UpdateAuthors(controller.Filter.Authors, controller.Filter.CreatedByFriends,
                controller.Filter.CreatedByMe, lastAuthorSearchResult, author);
        }

        /// <summary>
        /// Converts both relative thumb positions to data values, rounding halves away from zero. A
        /// thumb at the range end becomes null: a minimum of 0 or a maximum of 150000 leaves that
        /// side open and clears the field to show its placeholder. Fields receive user units, the
        /// filter data units.
        /// </summary>
        private void DistanceSliderChanged(ChangeEvent<Vector2> evt)
        {
            int newMinData =
                (int)Math.Round(
                    FilterDataConvertor.ConvertFromRelative(DistanceRange.Item1, DistanceRange.Item2, evt.newValue.x),
                    MidpointRounding.AwayFromZero);
            int newMaxData =
                (int)Math.Round(
                    FilterDataConvertor.ConvertFromRelative(DistanceRange.Item1, DistanceRange.Item2, evt.newValue.y),
                    MidpointRounding.AwayFromZero);

            int? minDistance = newMinData > DistanceRange.Item1 ? newMinData : null;
            distanceMinField.SetValueWithoutNotify(minDistance != null
                ? FilterDataConvertor.ConvertDistanceToUser(newMinData, UnitSystem)
                : null);

            int? maxDistance = newMaxData < DistanceRange.Item2 ? newMaxData : null;
            distanceMaxField.SetValueWithoutNotify(maxDistance != null
                ? FilterDataConvertor.ConvertDistanceToUser(newMaxData, UnitSystem)
                : null);
            controller.Filter = controller.Filter.WithDistance(minDistance, maxDistance);
        }

        /// <summary>
        /// Converts the entry to data units. An empty or negative entry opens the lower bound and
        /// parks the thumb at 0. Any other value is clamped between 0 and the current maximum, or
        /// 150000 when none is set, then written to filter, slider and field, so an entry above the
        /// maximum snaps down to it.
        /// </summary>
        private void DistanceMinFieldChanged(int? newValue)
        {
            int? newMin = newValue != null
                ? FilterDataConvertor.ConvertDistanceToData(newValue.Value, UnitSystem)
                : (int?)null;
            var distance = controller.Filter.Distance;

            if (newMin == null || newMin < DistanceRange.Item1)
            {
                // Less than min => assume min range
                controller.Filter = controller.Filter.WithDistance(null, distance.Item2);
                distanceMinField.Value = null;
                distanceSlider.SetValueWithoutNotify(new Vector2(0, distanceSlider.value.y));
            }
            else
            {
                newMin = Mathf.Clamp(newMin.Value, DistanceRange.Item1, distance.Item2 ?? DistanceRange.Item2);
                controller.Filter = controller.Filter.WithDistance(newMin, distance.Item2);
                distanceSlider.SetValueWithoutNotify(new Vector2(
                    FilterDataConvertor.ConvertToRelative((float)DistanceRange.Item1, (float)DistanceRange.Item2,
                        newMin.Value), distanceSlider.value.y));
                distanceMinField.SetValueWithoutNotify(FilterDataConvertor.ConvertDistanceToUser(newMin.Value, UnitSystem));
            }
        }

        /// <summary>
        /// Mirror of the minimum: an empty entry or one above 150000 opens the upper bound with the
        /// thumb at 1; otherwise the value is raised to at least the current minimum before being
        /// stored and shown.
        /// </summary>
        private void DistanceMaxFieldChanged(int? newValue)
        {
            int? newMax = newValue != null
                ? FilterDataConvertor.ConvertDistanceToData(newValue.Value, UnitSystem)
                : (int?)null;
            var distance = controller.Filter.Distance;

            if (newMax == null || newMax > DistanceRange.Item2)
            {
                // More than max => assume max range
                controller.Filter = controller.Filter.WithDistance(distance.Item1, null);
                distanceMaxField.Value = null;
                distanceSlider.SetValueWithoutNotify(new Vector2(distanceSlider.value.x, 1.0f));
            }
            else
            {
                newMax = Mathf.Clamp(newMax.Value, distance.Item1 ?? DistanceRange.Item1, DistanceRange.Item2);
                controller.Filter = controller.Filter.WithDistance(distance.Item1, newMax);
                distanceSlider.SetValueWithoutNotify(new Vector2(distanceSlider.value.x,
                    FilterDataConvertor.ConvertToRelative(DistanceRange.Item1, DistanceRange.Item2,
                        newMax.Value)));
                distanceMaxField.SetValueWithoutNotify(FilterDataConvertor.ConvertDistanceToUser(newMax.Value, UnitSystem));
            }
        }

        /// <summary>
        /// Same as the distance slider, but positions map through AscendedSliderMapping; a thumb
        /// reaching the first or last breakpoint leaves that side open. Each change then rechecks
        /// terrain availability, which may deselect terrain tags.
        /// </summary>
        private void ElevationSliderChanged(ChangeEvent<Vector2> evt)
        {
            int newMinData =
                FilterDataConvertor.ConvertFromRelative(AscendedSliderMapping, evt.newValue.x);
            int newMaxData =
                FilterDataConvertor.ConvertFromRelative(AscendedSliderMapping, evt.newValue.y);

            int? minAscended = newMinData > AscendedSliderMapping[0] ? Mathf.RoundToInt(newMinData) : null;
            elevationMinField.SetValueWithoutNotify(minAscended != null
                ? FilterDataConvertor.ConvertAscendedToUser(newMinData, UnitSystem)
                : null);

            int? maxAscended = newMaxData < AscendedSliderMapping[^1] ? Mathf.RoundToInt(newMaxData) : null;
            elevationMaxField.SetValueWithoutNotify(maxAscended != null
                ? FilterDataConvertor.ConvertAscendedToUser(newMaxData, UnitSystem)
                : null);
            controller.Filter = controller.Filter.WithAscended(minAscended, maxAscended);

            UpdateTerrainCategoryAvailability();
        }

        /// <summary>
        /// Like DistanceMinFieldChanged, with the first and last entries of AscendedSliderMapping
        /// as bounds, followed by the terrain availability check that every elevation change runs.
        /// </summary>
        private void ElevationMinFieldChanged(int? newValue)
        {
            int? newMin = newValue != null
                ? FilterDataConvertor.ConvertAscendedToData(newValue.Value, UnitSystem)
                : (int?)null;
            var ascended = controller.Filter.Ascended;

            if (newMin == null || newMin < AscendedSliderMapping[0])
            {
                // Less than min => assume min range
                controller.Filter = controller.Filter.WithAscended(null, ascended.Item2);
                elevationMinField.Value = null;
                elevationSlider.SetValueWithoutNotify(new Vector2(0, elevationSlider.value.y));
            }
            else
            {
                newMin = Mathf.Clamp(newMin.Value, AscendedSliderMapping[0], ascended.Item2 ?? AscendedSliderMapping[^1]);
                controller.Filter = controller.Filter.WithAscended(newMin, ascended.Item2);
                elevationMinField.SetValueWithoutNotify(FilterDataConvertor.ConvertAscendedToUser(newMin.Value, UnitSystem));
                elevationSlider.SetValueWithoutNotify(new Vector2(
                    FilterDataConvertor.ConvertToRelative(AscendedSliderMapping, newMin.Value),
                    elevationSlider.value.y));
            }

            UpdateTerrainCategoryAvailability();
        }

        /// <summary>
        /// Like DistanceMaxFieldChanged over AscendedSliderMapping, then the same terrain
        /// availability check.
        /// </summary>
        private void ElevationMaxFieldChanged(int? newValue)
        {
            int? newMax = newValue != null
                ? FilterDataConvertor.ConvertAscendedToData(newValue.Value, UnitSystem)
                : (int?)null;
            var ascended = controller.Filter.Ascended;

            if (newMax == null || newMax > AscendedSliderMapping[^1])
            {
                // More than max => assume max range
                controller.Filter = controller.Filter.WithAscended(ascended.Item1, null);
                elevationMaxField.Value = null;
                elevationSlider.SetValueWithoutNotify(new Vector2(elevationSlider.value.x, 1.0f));
            }
            else
            {
                newMax = Mathf.Clamp(newMax.Value, ascended.Item1 ?? AscendedSliderMapping[0],
                    AscendedSliderMapping[^1]); // Clamp to higher bound in case user avoids slider entirely
                controller.Filter = controller.Filter.WithAscended(ascended.Item1, newMax);
                elevationMaxField.SetValueWithoutNotify(FilterDataConvertor.ConvertAscendedToUser(newMax.Value, UnitSystem));
                elevationSlider.SetValueWithoutNotify(new Vector2(elevationSlider.value.x,
                    FilterDataConvertor.ConvertToRelative(AscendedSliderMapping, newMax.Value)));
            }

            UpdateTerrainCategoryAvailability();
        }

        /// <summary>
        /// Rounds both thumbs to whole numbers, halves away from zero, then treats the range ends
        /// as open. Example: a low thumb at -14.5 rounds to -15, the minimum of AvgGradeRange, so
        /// the filter stores null and the field clears; at -14.4 it rounds to -14 and that becomes
        /// the bound.
        /// </summary>
        private void AvgGradeSliderChanged(ChangeEvent<Vector2> evt)
        {
            int newMinValue = (int)Math.Round(evt.newValue.x, MidpointRounding.AwayFromZero);
            int newMaxValue = (int)Math.Round(evt.newValue.y, MidpointRounding.AwayFromZero);

            int? minAvgSlope = newMinValue > AvgGradeRange.Item1 ? newMinValue : null;
            avgGradeMinField.SetValueWithoutNotify(minAvgSlope != null
                ? newMinValue
                : null);

            int? maxAvgSlope = newMaxValue < AvgGradeRange.Item2 ? newMaxValue : null;
            avgGradeMaxField.SetValueWithoutNotify(maxAvgSlope != null
                ? newMaxValue
                : null);
            controller.Filter = controller.Filter.WithAvgSlope(minAvgSlope, maxAvgSlope);
        }

        /// <summary>
        /// Example: typing 30 with no maximum set clamps to 25; typing 10 while the maximum is 5
        /// clamps to 5; typing -20 is below -15 and opens the bound instead.
        /// </summary>
        private void AvgGradeMinFieldChanged(int? newValue)
        {
            int? newMin = newValue;
            var avgSlope = controller.Filter.AvgSlope;

            if (newMin == null || newMin < AvgGradeRange.Item1)
            {
                // Less than min => assume min range
                controller.Filter = controller.Filter.WithAvgSlope(null, avgSlope.Item2);
                avgGradeSlider.SetValueWithoutNotify(new Vector2(AvgGradeRange.Item1, avgGradeSlider.value.y));
                avgGradeMinField.Value = null;
            }
            else
            {
                newMin = Mathf.Clamp(newMin.Value, AvgGradeRange.Item1, avgSlope.Item2 ?? AvgGradeRange.Item2);
                controller.Filter = controller.Filter.WithAvgSlope(newMin, avgSlope.Item2);
                avgGradeMinField.SetValueWithoutNotify(newMin);
                avgGradeSlider.SetValueWithoutNotify(new Vector2(newMin.Value, avgGradeSlider.value.y));
            }
        }

        /// <summary>
        /// An entry above 25 opens the upper bound; one below the current minimum is raised to it.
        /// </summary>
        private void AvgGradeMaxFieldChanged(int? newValue)
        {
            int? newMax = newValue;
            var avgSlope = controller.Filter.AvgSlope;

            if (newMax == null || newMax > AvgGradeRange.Item2)
            {
                // More than max => assume max range
                controller.Filter = controller.Filter.WithAvgSlope(avgSlope.Item1, null);
                avgGradeSlider.SetValueWithoutNotify(new Vector2(avgGradeSlider.value.x, AvgGradeRange.Item2));
                avgGradeMaxField.Value = null;
            }
            else
            {
                newMax = Mathf.Clamp(newMax.Value, avgSlope.Item1 ?? AvgGradeRange.Item1, AvgGradeRange.Item2);
                controller.Filter = controller.Filter.WithAvgSlope(avgSlope.Item1, newMax);
                avgGradeMaxField.SetValueWithoutNotify(newMax);
                avgGradeSlider.SetValueWithoutNotify(new Vector2(avgGradeSlider.value.x, newMax.Value));
            }
        }

        /// <summary>
        /// Same rounding and open-end rule as AvgGradeSliderChanged, over MaxGradeRange (-10 to
        /// 30), feeding WithMaxSlope.
        /// </summary>
        private void MaxGradeSliderChanged(ChangeEvent<Vector2> evt)
        {
            int newMinValue = (int)Math.Round(evt.newValue.x, MidpointRounding.AwayFromZero);
            int newMaxValue = (int)Math.Round(evt.newValue.y, MidpointRounding.AwayFromZero);

            int? minAvgSlope = newMinValue > MaxGradeRange.Item1 ? newMinValue : null;
            maxGradeMinField.SetValueWithoutNotify(minAvgSlope != null
                ? newMinValue
                : null);

            int? maxAvgSlope = newMaxValue < MaxGradeRange.Item2 ? newMaxValue : null;
            maxGradeMaxField.SetValueWithoutNotify(maxAvgSlope != null
                ? newMaxValue
                : null);
            controller.Filter = controller.Filter.WithMaxSlope(minAvgSlope, maxAvgSlope);
        }

        /// <summary>
        /// Same clamping rules as the average grade fields, over MaxGradeRange.
        /// </summary>
        private void MaxGradeMinFieldChanged(int? newValue)
        {
            int? newMin = newValue;
            var maxSlope = controller.Filter.MaxSlope;

            if (newMin == null || newMin < MaxGradeRange.Item1)
            {
                // Less than min => assume min range
                controller.Filter = controller.Filter.WithMaxSlope(null, maxSlope.Item2);
                maxGradeSlider.SetValueWithoutNotify(new Vector2(MaxGradeRange.Item1, maxGradeSlider.value.y));
                maxGradeMinField.Value = null;
            }
            else
            {
                newMin = Mathf.Clamp(newMin.Value, MaxGradeRange.Item1, maxSlope.Item2 ?? MaxGradeRange.Item2);
                controller.Filter = controller.Filter.WithMaxSlope(newMin, maxSlope.Item2);
                maxGradeMinField.Value = newMin;
                maxGradeSlider.SetValueWithoutNotify(new Vector2(newMin.Value, maxGradeSlider.value.y));
            }
        }

        private void MaxGradeMaxFieldChanged(int? newValue)
        {
            int? newMax = newValue;
            var maxSlope = controller.Filter.MaxSlope;

            if (newMax == null || newMax > MaxGradeRange.Item2)
            {
                // More than max => assume max range
                controller.Filter = controller.Filter.WithMaxSlope(maxSlope.Item1, null);
                maxGradeSlider.SetValueWithoutNotify(new Vector2(maxGradeSlider.value.x, MaxGradeRange.Item2));
                maxGradeMaxField.Value = null;
            }
            else
            {
                newMax = Mathf.Clamp(newMax.Value, maxSlope.Item1 ?? MaxGradeRange.Item1, MaxGradeRange.Item2);
                controller.Filter = controller.Filter.WithMaxSlope(maxSlope.Item1, newMax);
                maxGradeMaxField.Value = newMax;
                maxGradeSlider.SetValueWithoutNotify(new Vector2(maxGradeSlider.value.x, newMax.Value));
            }
        }

        /// <summary>
        /// Wires directional focus moves for every control from top to bottom, with Apply as the
        /// default target and the close button wrapping down to the distance slider. Several moves
        /// list more than one target; among them are containers that ExpandGradeSection,
        /// UpdateCountry or UpdateAuthors may hide or empty.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = applyButton;
            distanceSlider.Navigation(navigation)
                .Down(distanceMinField)
                .Up(closeButton);
            distanceMinField.Root.Navigation(navigation)
                .Up(distanceSlider)
                .Right(distanceMaxField)
                .Down(elevationSlider);
            distanceMaxField.Root.Navigation(navigation)
                .Up(distanceSlider)
                .Left(distanceMinField)
                .Down(elevationSlider);
            elevationSlider.Navigation(navigation)
                .Up(distanceMinField.Root)
                .Down(elevationMinField);
            elevationMinField.Root.Navigation(navigation)
                .Up(elevationSlider)
                .Right(elevationMaxField)
                .Down(gradeSectionHeader);
            elevationMaxField.Root.Navigation(navigation)
                .Up(elevationSlider)
                .Left(elevationMinField)
                .Down(gradeSectionHeader);
            // Down names the average grade subsection and then categories, the control that lies
            // below while the grade section is collapsed.
            gradeSectionHeader.Navigation(navigation)
                .Up(elevationMinField.Root)
                .Down(avgGradeSubSection, categories);
            avgGradeSlider.Navigation(navigation)
                .Up(gradeSectionHeader)
                .Down(avgGradeMinField);
            avgGradeMinField.Root.Navigation(navigation)
                .Up(avgGradeSlider)
                .Right(avgGradeMaxField)
                .Down(maxGradeSubSection);
            avgGradeMaxField.Root.Navigation(navigation)
                .Up(avgGradeSlider)
                .Left(avgGradeMinField)
                .Down(maxGradeSubSection);
            maxGradeSlider.Navigation(navigation)
                .Up(avgGradeSubSection)
                .Down(maxGradeMinField);
            maxGradeMinField.Root.Navigation(navigation)
                .Up(maxGradeSlider)
                .Right(maxGradeMaxField)
                .Down(categories);
            maxGradeMaxField.Root.Navigation(navigation)
                .Up(maxGradeSlider)
                .Left(maxGradeMinField)
                .Down(categories);
            // The query runs now, so only buttons present at this point get these links; it covers
            // every tag button and category expand button, moving within categories and leaving
            // toward the grade area or the ridden toggle.
            categories.Query<Button>() // includes expand buttons
                .ToList().ForEach(x => x
                    .Navigation(navigation)
                    .Up(categories, maxGradeSubSection, gradeSectionHeader)
                    .Down(categories, includeRiddenToggle)
                    .Left(categories)
                    .Right(categories));
            includeRiddenToggle.Navigation(navigation)
                .Up(categories)
                .Down(includeCommunityToggle);
            includeCommunityToggle.Navigation(navigation)
                .Up(includeRiddenToggle)
                .Down(includeNonArToggle);
            includeNonArToggle.Navigation(navigation)
                .Up(includeCommunityToggle)
                .Down(countryField.Root);
            // countrySelected and countryResults are hidden when empty, and the Friends button
            // follows them as the next control down.
            countryField.Root.Navigation(navigation)
                .Up(includeNonArToggle)
                .Down(countrySelected, countryResults, authorFriends.ButtonElement)
                .Right(countryClearButton);
            countryClearButton.Navigation(navigation)
                .Up(includeNonArToggle)
                .Down(countrySelected, countryResults, authorFriends.ButtonElement)
                .Left(countryField.Root);
            countrySelected.Query<Button>()
                .ToList().ForEach(x => x
                    .Navigation(navigation)
                    .Up(countrySelected, countryField.Root)
                    .Down(countrySelected, countryResults, authorFriends.ButtonElement)
                    .Left(countrySelected)
                    .Right(countrySelected));
            countryResults.Query<Button>()
                .ToList().ForEach(x => x
                    .Navigation(navigation)
                    .Up(countryResults, countrySelected, countryField.Root)
                    .Down(countryResults, authorFriends.ButtonElement)
                    .Left(countryResults)
                    .Right(countryResults));

            authorFriends.ButtonElement.Navigation(navigation)
                .Up(countryResults, countrySelected, countryField.Root)
                .Down(authorField.Root)
                .Right(authorMe.ButtonElement);
            authorMe.ButtonElement.Navigation(navigation)
                .Up(countryResults, countrySelected, countryField.Root)
                .Down(authorField.Root)
                .Left(authorFriends.ButtonElement);
            authorField.Root.Navigation(navigation)
                .Up(authorFriends.ButtonElement)
                .Down(authorSelected, authorResults, applyButton)
                .Right(authorClearButton);
            authorClearButton.Navigation(navigation)
                .Up(authorFriends.ButtonElement)
                .Down(authorSelected, authorResults, applyButton)
                .Left(authorField.Root);
            authorSelected.Query<Button>()
                .ToList().ForEach(x => x
                    .Navigation(navigation)
                    .Up(authorSelected, authorField.Root)
                    .Down(authorSelected, authorResults, applyButton)
                    .Left(authorSelected)
                    .Right(authorSelected));
            authorResults.Query<Button>()
                .ToList().ForEach(x => x
                    .Navigation(navigation)
                    .Up(authorResults, authorSelected, authorField.Root)
                    .Down(authorResults, applyButton)
                    .Left(authorResults)
                    .Right(authorResults));
            applyButton.Navigation(navigation)
                .Up(authorResults, authorSelected, authorField.Root)
                .Right(clearButton)
                .Down(closeButton);
            clearButton.Navigation(navigation)
                .Up(authorResults, authorSelected, authorField.Root)
                .Left(applyButton)
                .Down(closeButton);
            closeButton
                .Navigation(navigation)
                .Up(applyButton)
                .Down(distanceSlider);
        }

        /// <summary>
        /// Opens, closes or, given null, flips the grade subsections, reading the current state
        /// from whether the average subsection is displayed. The icon turns 180 degrees when open,
        /// and the header label switches between the show and hide texts.
        /// </summary>
        private void ExpandGradeSection(bool? setOpenState = null)
        {
            // The parent sides of these elements are not expanded, so we handle them as if not visible.
            bool isExpanded = setOpenState ?? !avgGradeSubSection.GetDisplay();

            avgGradeSubSection.SetDisplay(isExpanded);
            maxGradeSubSection.SetDisplay(isExpanded);

            gradeSectionExpandIcon.style.rotate = isExpanded ? new Rotate(Angle.Degrees(180f)) : new Rotate(Angle.Degrees(0f));
            gradeSectionExpandLabel.text =
                I18n.Get(isExpanded ? "SearchFilterHideGradeSection" : "SearchFilterShowGradeSection");
        }
    }
}
