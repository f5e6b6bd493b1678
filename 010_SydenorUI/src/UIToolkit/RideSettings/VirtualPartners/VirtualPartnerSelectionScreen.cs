/*
 * Screen for picking virtual partners on a route: it shows the rider's personal record, a friends
 * list, and a search area that lists either search results or recommended passes, all built from
 * one item template. Init passes the route and data to a controller added as a component. The
 * public Set and Show methods redraw parts of the view. Typed search text is read according to a
 * three-way mode switch and passed to one of the controller's SearchUsers overloads. Each item's
 * add button toggles the selection through the controller and mirrors it with the "checked" class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Common;
using PeldaRia.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.RideSettings.VirtualPartners
{
    using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;
    public class VirtualPartnerSelectionScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// USS class that marks an item as selected; it is toggled both when lists are built and
        /// when an add button is clicked.
        /// </summary>
        private const string RiderSelectedClass = "checked";
        private const string RiderItemClass = "rider-item";

        private enum FriendsSectionState
        {
            FriendsAvailable,
            NoFriends,
            Error
        }

        /// <summary>
        /// These values are the button positions in the three-button search type switch. They are
        /// used both as bit shifts for ToggleButtonGroupState and as indexes into it.
        /// </summary>
        private const int SearchModeName = 0;
        private const int SearchModePower = 1;
        private const int SearchModeTime = 2;
        /// <summary>
        /// Inclusive range of accepted W/kg values. Input outside it is treated as a search error,
        /// and the bounds are shown in the error message formatted as "1.0" and "7.0".
        /// </summary>
        private const float SearchWkgMin = 1.0f;
        private const float SearchWkgMax = 7.0f;

        /// <summary>
        /// Assigned in CreateController, so Init and every search or selection call depend on that
        /// having run first.
        /// </summary>
        private VirtualPartnerSelectionScreenController controller;

        private Button backButton;
        private VisualElement backdrop;
        private Button clearButton;
        private VisualElement content;
        private VisualElement friendsList;
        private VisualElement loading;
        private Label noResultsLabel;
        private Label recommendedPassesLabel;
        private VisualElement personalRecord;
        private VisualElement personalRecordSection;
        private TextFieldContainer searchField;
        private ToggleButtonGroup searchTypeSwitch;
        private VisualElement shownPassesList;
        private Label searchMoreCharsLabel;
        private Label searchErrorLabel;

        private VisualTreeAsset virtualPartnerAsset;

        public override string AnalyticName => "virtual-partners-selection";

        protected override bool ApplySafeRightOffset => true;

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        protected override UitkScreenController CreateController() =>
            controller = gameObject.AddComponent<VirtualPartnerSelectionScreenController>();

        /// <summary>
        /// Forwards the route, personal record and friend partners to the controller. It would fail
        /// with a null controller if called before CreateController has run.
        /// </summary>
        public void Init(int routeId, VirtualPartnerData personalRecord, List<VirtualPartnerData> friendVirtualPartners) =>
            controller.Init(routeId, personalRecord, friendVirtualPartners);

        public override void OnEscape()
        {
            // Escape is ignored while another screen is stacked above this one.
            if (!IsOnTop)
            {
                return;
            }

            Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            backdrop = root.AssertQ("Backdrop");
            backButton = root.AssertQ<Button>("BackButton");
            loading = root.AssertQ("Loading");
            content = root.AssertQ("ContentScrollView");

            personalRecordSection = root.AssertQ("PRSection");
            personalRecord = personalRecordSection.AssertQ("PersonalRecordItem");

            // The personal record element's template is reused as the template for every friend
            // and search result item, so all rows share one layout.
            virtualPartnerAsset = personalRecord.GetTemplate();

            var friendsSection = root.AssertQ("FriendsSection");
            friendsList = friendsSection.AssertQ("List");
            friendsList.Clear();

            var searchSection = root.AssertQ("SearchSection");
            shownPassesList = searchSection.AssertQ("List");
            shownPassesList.Clear();

            searchField = new TextFieldContainer(searchSection.AssertQ("SearchContainer"));
            searchField.RegisterValueChangedCallback(OnSearchFieldChanged);
            searchField.PlaceholderText = I18n.Get("EnterNameSearchFieldPlaceholder");

            searchTypeSwitch = searchSection.AssertQ<ToggleButtonGroup>("SearchTypeSwitch");
            searchTypeSwitch.RegisterValueChangedCallback(evt => OnSearchSwitchChanged(evt.newValue));
            // Starts in name mode: a bitmask with only bit 0 set, over a group of three buttons.
            searchTypeSwitch.value = new ToggleButtonGroupState(1ul << SearchModeName, 3);
            searchTypeSwitch.delegatesFocus = false;
            // Submitting the switch from a gamepad or keyboard cycles the modes name → power →
            // time → name. For example, if button 0 (name) is on, index becomes SearchModePower
            // and the mask becomes 1ul << 1. StopPropagation keeps the default submit handling
            // from also acting on the group.
            searchTypeSwitch.RegisterCallback<NavigationSubmitEvent>(evt =>
            {
                int index = searchTypeSwitch.value[0]
                    ? SearchModePower
                    : searchTypeSwitch.value[1]
                        ? SearchModeTime
                        : SearchModeName;
                searchTypeSwitch.value = new ToggleButtonGroupState(1ul << index, 3);
                evt.StopPropagation();
            });

            noResultsLabel = root.AssertQ<Label>("NoResultsLabel");

            recommendedPassesLabel = root.AssertQ<Label>("RecommendedPassesLabel");
            searchMoreCharsLabel = searchSection.AssertQ<Label>("MoreChars");
            searchErrorLabel = searchSection.AssertQ<Label>("ErrorLabel");
            clearButton = searchSection.AssertQ<Button>("ClearButton");
            clearButton.Clicked(() =>
            {
                searchField.Text = string.Empty;
                Focus(searchField.Root);
            });

            searchMoreCharsLabel.SetDisplay(false);
            searchErrorLabel.SetDisplay(false);
            clearButton.SetDisplay(false);

            backdrop.Clicked(Close);
            backButton.Clicked(Close);

            noResultsLabel.SetDisplay(false);
            // The screen opens showing only the loading indicator until SetLoading(false) is
            // called.
            SetLoading(true);
        }

        public void SetLoading(bool isLoading)
        {
            // Content and the loading indicator are mutually exclusive.
            content.SetDisplay(!isLoading);
            loading.SetDisplay(isLoading);

            ReScan();
        }

        public void ShowSearchResults(List<VirtualPartnerData> results, List<VirtualPartnerData> alreadySelected = null)
        {
            recommendedPassesLabel.SetDisplay(false);
            ShowVirtualPartners(results, alreadySelected);
        }

        public void ShowRecommendedPasses(List<VirtualPartnerData> results)
        {
            recommendedPassesLabel.SetDisplay(true);
            ShowVirtualPartners(results);
        }

        private void ShowVirtualPartners(List<VirtualPartnerData> results, List<VirtualPartnerData> alreadySelected = null)
        {
            shownPassesList.Clear();

            if (results.IsNullOrEmpty())
            {
                // The "no results" label appears only if enough text was typed for a real search:
                // at least 3 trimmed characters in name mode, or at least 1 in power or time mode.
                // If Text is null, the comparison is false and the label stays hidden.
                noResultsLabel.SetDisplay(searchField.Text?.Trim()?.Length >= (searchTypeSwitch.value[SearchModeName] ? 3 : 1));
                recommendedPassesLabel.SetDisplay(false);
                return;
            }

            noResultsLabel.SetDisplay(false);

            foreach (var virtualPartnerData in results)
            {
                var vptemplate = virtualPartnerAsset.CloneTree();
                // A result is pre-marked as selected when it is found in alreadySelected. A null
                // list means nothing is marked.
                vptemplate.EnableInClassList(RiderSelectedClass, alreadySelected?.Contains(virtualPartnerData) ?? false);

                SetItem(vptemplate, virtualPartnerData);

                shownPassesList.Add(vptemplate);
            }
            ReScan();
        }

        private void OnSearchSwitchChanged(ToggleButtonGroupState state)
        {
            searchField.Text = string.Empty;
            searchErrorLabel.SetDisplay(false);
            // Switching modes clears the text and hides any stale error, then picks the
            // placeholder for the new mode.
            searchField.PlaceholderText = state[SearchModeName] ? I18n.Get("EnterNameSearchFieldPlaceholder") : state[SearchModePower] ? I18n.Get("EnterWeightedPowerSearchFieldPlaceholder") : I18n.Get("EnterTimeSearchFieldPlaceholder");
            // Power mode always gets a numeric keyboard. Time mode gets one everywhere except on
            // Android, which gets the default keyboard.
            searchField.Root.AssertQ<TextField>().keyboardType = state[SearchModeName]
                ? TouchScreenKeyboardType.Default
                : state[SearchModePower]
                    ? TouchScreenKeyboardType.NumbersAndPunctuation
                    : Platform.IsAndroid
                        ? TouchScreenKeyboardType.Default
                        : TouchScreenKeyboardType.NumbersAndPunctuation;
        }

        private void OnSearchFieldChanged(ChangeEvent<string> evt)
        {
            // Parsing uses trimmed text, but the clear button below uses the raw value, so a field
            // holding only spaces still shows the clear button.
            var text = evt.newValue.Trim();

            var searchByName = searchTypeSwitch.value[SearchModeName];
            var searchByTime = searchTypeSwitch.value[SearchModeTime];
            var searchByPower = searchTypeSwitch.value[SearchModePower];

            // The "more characters" hint shows only in name mode for 1 or 2 trimmed characters. A
            // name search is still sent to the controller in that case.
            searchMoreCharsLabel.SetDisplay(searchByName && text.Length > 0 && text.Length < 3);
            clearButton.SetDisplay(evt.newValue.Length > 0);

            var isSearchError = false;
            // Empty text resets the search with an empty name query in every mode, so clearing the
            // field never shows an error.
            if (searchByName || text.Length == 0)
            {
                controller.SearchUsers(text);
            }
            else if (searchByTime && TimeSpan.TryParseExact(text, new[] { "h\\:mm\\:ss", "hh\\:mm\\:ss" }, null, out var timeSpan))
            {
                controller.SearchUsers(timeSpan);
            }
            else if (searchByPower && float.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var wattsPerKg) && wattsPerKg >= SearchWkgMin && wattsPerKg <= SearchWkgMax)
            {
                controller.SearchUsers(wattsPerKg);
            }
            else
            {
                isSearchError = true;
                // Invalid time or power input still triggers a search, with -1 as the value.
                controller.SearchUsers(-1f);
            }

            // The message text is chosen from the current mode on every change. It is only
            // displayed when isSearchError is set, which never happens in name mode.
            searchErrorLabel.text = searchByTime
                ? I18n.Get("EnterTimeSearchFieldError")
                : I18n.Get("EnterWeightedPowerSearchFieldError", SearchWkgMin.ToString("0.0", CultureInfo.InvariantCulture), SearchWkgMax.ToString("0.0", CultureInfo.InvariantCulture));
            searchErrorLabel.SetDisplay(isSearchError);
        }

        public void SetPersonalRecord(VirtualPartnerData pr, bool selected)
        {
            // A null record hides the whole personal record section.
            if (pr == null)
            {
                personalRecordSection.SetDisplay(false);
                return;
            }

            personalRecordSection.SetDisplay(true);
            personalRecord.EnableInClassList(RiderSelectedClass, selected);
            SetItem(personalRecord, pr);
        }

        public void SetFriendsSection(List<VirtualPartnerData> friends, List<VirtualPartnerData> selectedVirtualPartners)
        {
            // Fast path: if the existing rows hold the same FirebaseUids in the same order as the
            // new friends, only the selected class is updated. The rows and their click handlers
            // are kept instead of being rebuilt.
            if (friends is { Count: > 0 } && friendsList.childCount == friends.Count &&
                friendsList.ChildrenList().Select(x => x.userData as string).SequenceEqual(friends.Select(x => x.FirebaseUid)))
            {
                for (var i = 0; i < friendsList.childCount; i++)
                {
                    friendsList[i].EnableInClassList(RiderSelectedClass, selectedVirtualPartners.Contains(friends[i]));
                }

                return;
            }

            friendsList.Clear();

            var friendsSectionState = FriendsSectionState.FriendsAvailable;
            // A null list is treated as a load error, and an empty list as having no friends. Each
            // case gets its own message.
            if (friends == null)
            {
                friendsSectionState = FriendsSectionState.Error;
            }
            else if (friends.Count == 0)
            {
                friendsSectionState = FriendsSectionState.NoFriends;
            }

            var noFriendsLabel = root.AssertQ<Label>("NoFriendsLabel");
            if (friendsSectionState != FriendsSectionState.FriendsAvailable)
            {
                noFriendsLabel.SetDisplay(true);
                noFriendsLabel.text = I18n.Get(friendsSectionState == FriendsSectionState.NoFriends ? "VirtualPartnersNoFriendsAvailable" : "OopsGeneralErrorMessage");
                // Returns before ReScan, since the list was just cleared and no rows were added.
                return;
            }
            else
            {
                noFriendsLabel.SetDisplay(false);

                foreach (var friend in friends)
                {
                    var friendSource = virtualPartnerAsset.CloneTree();
                    friendSource.EnableInClassList(RiderSelectedClass, selectedVirtualPartners.Contains(friend));

                    SetItem(friendSource, friend);

                    // Friend rows always show the friend icon, even if the data's IsFriend flag is
                    // unset or false.
                    friendSource.AssertQ("FriendsIcon").SetDisplay(true);
                    friendsList.Add(friendSource);
                }
            }

            ReScan();
        }

        private void SetItem(VisualElement item, VirtualPartnerData data)
        {
            item.AddToClassList(RiderItemClass);
            // The FirebaseUid is stored on the element so that SetFriendsSection can compare
            // existing rows with new data.
            item.userData = data.FirebaseUid;

            item.AssertQ<RemoteImage>("AvatarImage").Url = data.UserAvatarUrl;
            item.AssertQ<Label>("NameLabel").text = data.UserName;
            item.AssertQ("Time").AssertQ<Label>("Value").text = TimeFormatter.Format(data.Duration.TotalSeconds);
            item.AssertQ("Power").AssertQ<Label>("Value").text = Units.FormatWkg(data.AveragePowerPerKg);
            // A null IsFriend counts as false.
            item.AssertQ("FriendsIcon").SetDisplay(data.IsFriend.GetValueOrDefault());
            // The click handler checks the controller's current state instead of the element's
            // class. It then updates the controller and the class, so the row follows the
            // controller even if the class was stale.
            item.AssertQ<Button>("AddButton").Clicked(() =>
            {
                if (controller.IsVirtualPartnerAdded(data))
                {
                    controller.RemoveVirtualPartner(data);
                    item.RemoveFromClassList(RiderSelectedClass);
                }
                else
                {
                    controller.AddVirtualPartner(data);
                    item.AddToClassList(RiderSelectedClass);
                }
            });
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            navigation.Default = backButton;
            // Each Down/Up call lists several targets, so focus can move to the next section even
            // when the personal record or friends list is empty.
            backButton.Navigation(navigation).Down(personalRecord, friendsList.Children().FirstOrDefault(), searchField);

            var prAddButton = personalRecord.AssertQ<Button>("AddButton");
            prAddButton.Navigation(navigation).Up(backButton).Down(friendsList.Children().FirstOrDefault(), searchField);

            var numFriends = friendsList.childCount;
            var friends = friendsList.Children().ToList();
            for (var i = 0; i < numFriends; i++)
            {
                // ElementAtOrDefault returns null instead of throwing past either end. The first
                // friend therefore passes null as its previous row, and the last friend passes
                // null as its next row, next to the other targets.
                friends[i].AssertQ<Button>("AddButton").Navigation(navigation).Up(friends.ElementAtOrDefault(i - 1), prAddButton, backButton).Down(friends.ElementAtOrDefault(i + 1), searchField);
            }

            // The search field and the mode switch sit side by side, linked left and right. Both
            // lead down to the first result row.
            searchField.Navigation(navigation).Up(friends.LastOrDefault(), prAddButton, backButton).Down(shownPassesList.Children().FirstOrDefault()).Right(searchTypeSwitch);

            searchTypeSwitch.Navigation(navigation).Up(friends.LastOrDefault(), prAddButton, backButton).Down(shownPassesList.Children().FirstOrDefault()).Left(searchField);


            var numPassesShown = shownPassesList.Children().Count();
            var itemsShow = shownPassesList.Children().ToList();
            for (var i = 0; i < numPassesShown; i++)
            {
                // Result rows go up to the previous row, or to the search field from the first
                // row. The last row has no target below it.
                itemsShow[i].AssertQ<Button>("AddButton").Navigation(navigation).Up(itemsShow.ElementAtOrDefault(i - 1), searchField).Down(itemsShow.ElementAtOrDefault(i + 1));
            }
        }
    }
}
