/*
 * Shows a scrollable list of riders on the ride screen, ordered by finish time and then by route
 * distance, with a friends filter, a gender filter and event placings. Init supplies the rider
 * resolver and multiplayer events and registers SparseUpdate on a 250 ms interval. Each
 * SparseUpdate rebuilds the filtered, sorted list, then refreshes the friends button, the pooled
 * row elements and the scroll buttons, in that order. Finish results from the server and
 * finish-line crossings build up in fields between updates and are merged into the next sort. Rows
 * come from a fixed pool made once in the constructor and are refilled rather than recreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Network;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.UIToolkit.Training.NearbyRiders;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.DetailedRiders
{
	public class DetailedRidersWidget : UitkTemplateScript, ITrainingScreenWidget, Caliburn.Micro.IHandle<UserSettingsRemoteChangedMessage>
    {
        /// <summary>
        /// Pixel height of one row, used to turn the available height into a row count.
        /// </summary>
        private const float RiderItemHeight = 60f;
        /// <summary>
        /// Number of pooled row elements, and also the upper bound on visible rows and on the slice
        /// kept in ridersToDisplay.
        /// </summary>
        private const int ListItemsLimit = 11;
        /// <summary>
        /// Integer division gives 11 / 2 = 5 rows per scroll click, before HandleScroll caps it at
        /// the visible row count.
        /// </summary>
        private const int ListScrollStep = ListItemsLimit / 2;
        /// <summary>
        /// Sentinel meaning no group-ride leader. It is used as the default and whenever Init
        /// receives a null uid.
        /// </summary>
        private const string LeaderNotSetFirebaseUid = "leader-not-set";

        /// <summary>
        /// Assigned in Init. SparseUpdate returns early while updateResolver is null, so nothing is
        /// drawn before Init.
        /// </summary>
        private IRideScreenCustomizationManager customizationManager = null!;
        private RidersUpdateResolver updateResolver = null!;
        /// <summary>
        /// May be null when the root has no parent or no element has that class. Its height is
        /// added to the list height when rows are counted.
        /// </summary>
        private readonly VisualElement nearbyRidersSpacer;

        private readonly Label ridersCountLabel;
        private readonly Button friendsButton;
        private readonly Label friendsButtonLabel;
        private readonly Label categoryButtonLabel;
        private readonly Button categoryButton;
        private readonly Button scrollUpButton;
        private readonly Button scrollDownButton;
        private readonly VisualElement outerList;
        private readonly VisualElement riderItemList;

        /// <summary>
        /// Filled once in InitRiderItems. Unused rows are handed null data instead of being
        /// removed.
        /// </summary>
        private readonly System.Collections.Generic.List<DetailedRidersItem> riderItems = new();
        /// <summary>
        /// The dropdown index is mapped back through Keys.ElementAt, and OpenCategoryDropdown
        /// hard-codes 1 for Men and 2 for Women, so the entries must stay in the order All, Men,
        /// Women.
        /// </summary>
        private readonly Dictionary<DetailedRidersWidgetFilter, string> categoryDropdownOptions = new()
        {
            { DetailedRidersWidgetFilter.All, I18n.Get("RideScreenDetailedRidersFilterAll") },
            { DetailedRidersWidgetFilter.Men, I18n.Get("RideScreenDetailedRidersFilterMen") },
            { DetailedRidersWidgetFilter.Women, I18n.Get("RideScreenDetailedRidersFilterWomen") }
        };
        private IReadOnlyList<FriendData> currentUserFriends = null!;

        /// <summary>
        /// Read from resolved layout on each access. For example, a 250 px list plus a 100 px
        /// spacer gives floor(350 / 60) = 5 rows. The clamp keeps at least one row even at zero
        /// height and never more than the pool size.
        /// </summary>
        private int RiderDisplayLimit
        {
            get
            {
                float availableHeight = this.outerList.resolvedStyle.height + (this.nearbyRidersSpacer?.resolvedStyle?.height ?? 0f);
                int riderDisplayLimit = Mathf.FloorToInt(availableHeight / RiderItemHeight);
                return Mathf.Clamp(riderDisplayLimit, 1, ListItemsLimit);
            }
        }

        private bool eventMode;
        /// <summary>
        /// -1 means no rider is followed. GetVisualRiderType checks for it explicitly.
        /// </summary>
        private int followedRiderId = -1;
        private string leaderFirebaseUid = LeaderNotSetFirebaseUid;
        /// <summary>
        /// Maps each uid to its index in the full filtered, sorted list. Its Count drives the rider
        /// count label, the scroll bounds and the friend count. ToDictionary would throw on
        /// duplicate uids, which the GroupBy in UpdateRidersToDisplay prevents.
        /// </summary>
        private Dictionary<string, int> allRidersSorted = new();
        private List<DetailedRiderItemViewModel> ridersToDisplay = new();
        /// <summary>
        /// Uids reported through NetRider finish-line events. Riders here without a server result
        /// yet push later placings down.
        /// </summary>
        private readonly HashSet<string> ridersWhoCrossedFinishLineFirebaseUIDs = new();
        /// <summary>
        /// The first server result per uid. The shown code only adds to this list.
        /// </summary>
        private readonly List<Backend.Route.Detail.UserEventFinishResult> finishedRidersResults = new();

        /// <summary>
        /// Index, in the full sorted list, of the first rider shown. It is clamped on every update
        /// and reset to 0 when every rider fits.
        /// </summary>
        private int firstRiderInListIndex;
        private RideScreenVariant rideScreenVariant;
        private EventFinish? eventFinish;
        private DetailedRidersWidgetFilter filter;
        private OtherRidersPowerUnit otherRidersPowerUnit = default;

        /// <summary>
        /// Every element lookup goes through AssertQ, so the template must contain these names.
        /// onRiderClick is handed to each pooled row.
        /// </summary>
        public DetailedRidersWidget(VisualElement root, Action<int>? onRiderClick = null) : base(root)
        {
            // Searched by class name in the root's parent, since the spacer sits outside this
            // widget's root.
            this.nearbyRidersSpacer = root.parent?.Q(null, "nearby-riders-spacer");

            VisualElement header = this.Root.AssertQ("CommonLine");
            this.ridersCountLabel = header.AssertQ<Label>("RidersCount");
            this.friendsButton = header.AssertQ<Button>("FriendsButton");
            this.friendsButtonLabel = this.friendsButton.AssertQ<Label>();
            this.categoryButton = header.AssertQ<Button>("CategoryButton");
            this.categoryButtonLabel = this.categoryButton.AssertQ<Label>();

            this.scrollUpButton = this.Root.AssertQ<Button>("ScrollUp");
            this.scrollDownButton = this.Root.AssertQ<Button>("ScrollDown");

            this.outerList = this.Root.AssertQ("OuterList");
            this.riderItemList = outerList.AssertQ("List");

            InitRiderItems(onRiderClick);

            this.friendsButton.Clicked(() =>
            {
                // XOR flips only the Friends bit and leaves the gender bits as they are.
                this.filter ^= DetailedRidersWidgetFilter.Friends;
                SparseUpdate();
            });

            this.categoryButton.Clicked(() => OpenCategoryDropdown(this.categoryButton));

            this.scrollUpButton.Clicked(() => HandleScroll(up: true));
            this.scrollDownButton.Clicked(() => HandleScroll(up: false));
        }

        private void InitRiderItems(Action<int>? onRiderClick)
        {
            // The first child in the markup serves only as the row template and is removed, so the
            // list must contain at least one child.
            VisualTreeAsset riderItemTemplate = this.riderItemList[0].GetTemplate();
            this.riderItemList.Clear();

            // All rows start hidden. UpdateRiderItems fills them once data arrives.
            for (int i = 0; i < ListItemsLimit; i++)
            {
                DetailedRidersItem item = new(riderItemTemplate.CloneTree(), onRiderClick, null);
                item.SetDisplay(false);
                riderItems.Add(item);
                riderItemList.Add(item.Root);
            }
        }

        /// <summary>
        /// Must run before the widget shows anything, because it supplies the resolver that
        /// SparseUpdate needs. The 250 ms update is registered here.
        /// </summary>
        public void Init(
            IRideScreenCustomizationManager newCustomizationManager,
            RideScreenVariant variant,
            RidersUpdateResolver resolver,
            NetworkControllerWatch networkController,
            Backend.Career.CareerManager careerManager,
            EventFinish? eventFinishToSet,
            IReadOnlyList<FriendData> friends,
            bool isEventMode,
            string leaderFirebaseUidToSet = LeaderNotSetFirebaseUid)
        {
            this.customizationManager = newCustomizationManager;
            this.updateResolver = resolver;
            this.eventMode = isEventMode;
            this.rideScreenVariant = variant;
            this.eventFinish = eventFinishToSet;
            this.currentUserFriends = friends;
            this.leaderFirebaseUid = leaderFirebaseUidToSet ?? LeaderNotSetFirebaseUid;
            // Later remote settings changes refresh this unit through the IHandle implementation.
            this.otherRidersPowerUnit = customizationManager.GetNearbyRidersWidget(rideScreenVariant).IndicatorUnit;

            // Multiplayer handlers are added only when a controller is given. They are removed
            // once, when the root detaches from its panel, so the controller does not keep calling
            // this widget.
            if (networkController is not null)
            {
                networkController.MultiplayerClientDataManager.EventFinishDataChanged += EventFinishDataChanged;
                networkController.MultiplayerClientDataManager.RiderConnected += RiderConnected;
                networkController.MultiplayerClientDataManager.RiderRemoved += RiderRemoved;
                this.Root.RegisterCallbackOnce<DetachFromPanelEvent>(
                    _ =>
                    {
                        networkController.MultiplayerClientDataManager.EventFinishDataChanged -= EventFinishDataChanged;
                        networkController.MultiplayerClientDataManager.RiderConnected -= RiderConnected;
                        networkController.MultiplayerClientDataManager.RiderRemoved -= RiderRemoved;
                    });
            }

            this.riderItems.ForEach(item => item.CareerManager = careerManager);
            // Stays hidden until UpdateFriendsButtons finds at least one friend in the list.
            this.friendsButton.SetDisplay(false);

            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(250));
        }

        /// <summary>
        /// A null rider is ignored. Otherwise the list refreshes at once instead of waiting for the
        /// next tick.
        /// </summary>
        public void SetRider(SydenorRider rider)
        {
            if (rider is null)
            {
                return;
            }

            this.followedRiderId = rider.Id;
            SparseUpdate();
        }

        /// <summary>
        /// UpdateRidersToDisplay must run first, because the later steps read allRidersSorted and
        /// ridersToDisplay. Nothing happens before Init or while the widget is hidden.
        /// </summary>
        private void SparseUpdate()
        {
            if (this.updateResolver is null)
            {
                return;
            }

            if (!GetDisplay())
            {
                return;
            }

            UpdateRidersToDisplay();
            UpdateFriendsButtons();
            UpdateRiderItems();
            UpdateScrollButtons();
        }

        private void UpdateRidersToDisplay()
        {
            int positionsOffset = 0;
            List<DetailedRiderItemViewModel> finishedRidersFromMpServerToConsider = new();
            if (this.eventMode)
            {
                // NaN when no event finish is set. It is passed to each server result's view
                // model.
                double routeLength = this.eventFinish?.DistanceMeters ?? double.NaN;
                finishedRidersFromMpServerToConsider = this.finishedRidersResults
                    .Select(r => new DetailedRiderItemViewModel(r, GetVisualRiderType(r.FirebaseUid), routeLength))
                    .ToList();

                // Counts crossings that have no server result yet. For example, if two riders
                // crossed without results, the first listed rider is placed 3rd.
                int riderCountWithNoResultsFromMpServer = this.ridersWhoCrossedFinishLineFirebaseUIDs
                    .Count(id => finishedRidersFromMpServerToConsider.All(r => r.FirebaseUid != id));

                positionsOffset = riderCountWithNoResultsFromMpServer;
            }

            List<IRouteRider> sortedRiders = this.updateResolver.SortedRiders.ToList();

            IRouteRider? followedRider = sortedRiders.FirstOrDefault(x => x.Id == this.followedRiderId);
            IRouteRider? grLeader = sortedRiders.FirstOrDefault(x => x.FirebaseUid == this.leaderFirebaseUid);
            // With no followed rider, the leader takes that role for the visibility and filter
            // exemptions below.
            followedRider ??= grLeader;

            // Hidden riders are dropped unless they are the followed rider or the leader. Riders
            // at the finish leave the live list and appear only through server results, if one
            // exists.
            sortedRiders = sortedRiders
                .Where(x => !x.HiddenInRiderListViews || x == followedRider || x == grLeader)
                .Where(x => !x.IsAtFinish)
                .ToList();

            List<DetailedRiderItemViewModel> ridersToOrderBy = sortedRiders
                .Select(r => new DetailedRiderItemViewModel(r, this.otherRidersPowerUnit, GetVisualRiderType(r.FirebaseUid, r.Id)))
                .ToList();
            ridersToOrderBy.AddRange(finishedRidersFromMpServerToConsider);

            // One entry per uid. OrderByDescending puts true first, so a finished server entry
            // wins over a live entry for the same rider.
            ridersToOrderBy = ridersToOrderBy
                .GroupBy(x => x.FirebaseUid)
                .Select(g => g.OrderByDescending(x => x.IsFinished).First())
                .ToList();

            // The followed rider and the leader stay in the list even when they are not friends.
            if ((this.filter & DetailedRidersWidgetFilter.Friends) != 0)
            {
                ridersToOrderBy = ridersToOrderBy
                    .Where(x => IsFriend(x.FirebaseUid) || x.IsOneOf(followedRider, grLeader))
                    .ToList();
            }

            // Women is checked first, so if both gender bits were set the Men bit would be
            // ignored.
            if ((this.filter & DetailedRidersWidgetFilter.Women) != 0)
            {
                ridersToOrderBy = ridersToOrderBy
                    .Where(x => x.Gender == Backend.User.UserGender.Female || x.IsOneOf(followedRider, grLeader))
                    .ToList();
            }
            else if ((this.filter & DetailedRidersWidgetFilter.Men) != 0)
            {
                ridersToOrderBy = ridersToOrderBy
                    .Where(x => x.Gender == Backend.User.UserGender.Male || x.IsOneOf(followedRider, grLeader))
                    .ToList();
            }

            // Sort finishers first (by finish time) then non-finishers by route distance
            List<DetailedRiderItemViewModel> ridersToDisplayAll = ridersToOrderBy
                .OrderByDescending(r => r.IsFinished)
                .ThenBy(r => r.FinishTime)
                .ThenByDescending(r => r.RouteDistance)
                .Select((r, index) => { r.SetPosition(this.eventMode ? index + 1 + positionsOffset : -1); return r; })
                .ToList();

            // Positions were set during the sort: index + 1 + offset in event mode and -1
            // otherwise. Indexes here follow the same order.
            this.allRidersSorted = ridersToDisplayAll
                .Select((data, index) => new { data.FirebaseUid, index })
                .ToDictionary(x => x.FirebaseUid, x => x.index);

            // Keeps the last page full. For example, 20 riders with 5 visible give a maximum start
            // index of 15.
            int maxRidersFirstIndex = Mathf.Max(ridersToDisplayAll.Count - RiderDisplayLimit, 0);
            this.firstRiderInListIndex = Mathf.Clamp(this.firstRiderInListIndex, 0, maxRidersFirstIndex);
            // Takes the full pool size rather than the visible count. UpdateRiderItems trims the
            // slice to RiderDisplayLimit.
            this.ridersToDisplay = ridersToDisplayAll
                .Skip(this.firstRiderInListIndex)
                .Take(ListItemsLimit)
                .ToList();

            // Gaps are measured to the first rider of the whole list, not the top visible row.
            // Finished riders and the first rider itself get no gap.
            DetailedRiderItemViewModel? firstRidersToDisplay = ridersToDisplayAll.FirstOrDefault();
            foreach (DetailedRiderItemViewModel rider in this.ridersToDisplay)
            {
                if (firstRidersToDisplay == null)
                {
                    break;
                }

                if (rider is not null && rider != firstRidersToDisplay)
                {
                    if (!rider.IsFinished)
                    {
                        rider.SetDistanceDifference(firstRidersToDisplay.RouteDistance - rider.RouteDistance);
                    }
                }
            }

            // The count reflects the active filters, not every rider on the route.
            this.ridersCountLabel.text = I18n.Get("RideScreenNumberOfRiders", this.allRidersSorted.Count).ToUpper();
        }

        /// <summary>
        /// If the friends filter is on but no friends remain, the bit is cleared and a full update
        /// runs again. That inner run cannot loop, because the bit is now clear. The outer
        /// SparseUpdate then carries on with data that is already rebuilt.
        /// </summary>
        private void UpdateFriendsButtons()
        {
            bool isFiltered = (this.filter & DetailedRidersWidgetFilter.Friends) != 0;
            // Counts friends in the filtered list, so a gender filter also lowers this number.
            int friendCount = this.allRidersSorted.Count(r => IsFriend(r.Key));
            if (friendCount <= 0)
            {
                if (isFiltered)
                {
                    this.filter &= ~DetailedRidersWidgetFilter.Friends;
                    this.SparseUpdate();
                    return;
                }

                this.friendsButton.SetDisplay(false);
                return;
            }

            this.friendsButton.SetDisplay(true);
            this.friendsButtonLabel.text = I18n.Get("RideScreenNumberOfFriends", friendCount).ToUpper();
            this.friendsButton.EnableInClassList("toggled", isFiltered);
        }

        /// <summary>
        /// Keeps the first result per uid. Later results for the same uid are ignored.
        /// </summary>
        private void EventFinishDataChanged(List<Backend.Route.Detail.UserEventFinishResult> eventFinishResults)
        {
            foreach (var res in eventFinishResults)
            {
                if (!finishedRidersResults.Exists(result => result.FirebaseUid == res.FirebaseUid))
                {
                    finishedRidersResults.Add(res);
                }
            }
        }

        /// <summary>
        /// Pool rows past the visible limit, or past the data, receive null.
        /// </summary>
        private void UpdateRiderItems()
        {
            List<DetailedRiderItemViewModel> ridersToDisplay = this.ridersToDisplay.Take(this.RiderDisplayLimit).ToList();
            for (int i = 0; i < this.riderItems.Count; ++i)
            {
                DetailedRiderItemViewModel? data = ridersToDisplay.ElementAtOrDefault(i);
                this.riderItems[i].UpdateRider(data);
            }
        }

        /// <summary>
        /// Linear search over the friends list. Returns false before Init sets it.
        /// </summary>
        private bool IsFriend(string firebaseUid)
        {
            return this.currentUserFriends is not null
                && this.currentUserFriends.Any(f => f.FirebaseUid == firebaseUid);
        }

        /// <summary>
        /// Flags combine, so one rider can be Followed, Leader and Friend at once. Server results
        /// are passed without a local id, so they never get Followed.
        /// </summary>
        private VisualRiderType GetVisualRiderType(string firebaseUid, int localId = -1)
        {
            VisualRiderType type = VisualRiderType.None;
            if (followedRiderId != -1 && localId == followedRiderId)
            {
                type |= VisualRiderType.Followed;
            }

            if (firebaseUid == this.leaderFirebaseUid)
            {
                type |= VisualRiderType.Leader;
            }

            if (IsFriend(firebaseUid))
            {
                type |= VisualRiderType.Friend;
            }

            return type;
        }

        /// <summary>
        /// The step is capped by the visible rows. With 3 visible rows and 10 riders, the step is
        /// min(5, 3) = 3 and the maximum start is 7, so scrolling down from 6 stops at 7.
        /// </summary>
        private void HandleScroll(bool up)
        {
            int step = Mathf.Min(ListScrollStep, this.RiderDisplayLimit);
            int maxRidersFirstIndex = Math.Max(this.allRidersSorted.Count - this.RiderDisplayLimit, 0);
            this.firstRiderInListIndex = up
                ? Math.Max(this.firstRiderInListIndex - step, 0)
                : Math.Min(this.firstRiderInListIndex + step, maxRidersFirstIndex);

            SparseUpdate();
        }

        /// <summary>
        /// When every rider fits, both buttons hide and the start index resets so a later growth
        /// starts at the top.
        /// </summary>
        private void UpdateScrollButtons()
        {
            if (this.allRidersSorted.Count <= RiderDisplayLimit)
            {
                this.scrollUpButton.SetDisplay(false);
                this.scrollDownButton.SetDisplay(false);
                this.firstRiderInListIndex = 0;
                return;
            }

            int maxRidersFirstIndex = Math.Max(this.allRidersSorted.Count - this.RiderDisplayLimit, 0);
            this.scrollUpButton.SetDisplay(firstRiderInListIndex != 0);
            this.scrollDownButton.SetDisplay(firstRiderInListIndex != maxRidersFirstIndex);
        }

        /// <summary>
        /// Men is checked before Women, so the shown selection matches the order used in the
        /// dropdown options.
        /// </summary>
        private void OpenCategoryDropdown(Button button)
        {
            int selectedOption = 0;
            if (this.filter.HasFlag(DetailedRidersWidgetFilter.Men))
            {
                selectedOption = 1;
            }
            else if (this.filter.HasFlag(DetailedRidersWidgetFilter.Women))
            {
                selectedOption = 2;
            }

            var dropdown = new DropdownList(button, this.categoryDropdownOptions.Values, selectedOption, 240, "gender-category");
            // Keeps only the Friends bit and ORs in the chosen category. No update is triggered
            // here, so the list changes on the next timer tick.
            dropdown.OnSelect += (i) =>
            {
                DetailedRidersWidgetFilter selectedFilter = this.categoryDropdownOptions.Keys.ElementAt(i);
                bool toggleFriends = (this.filter & DetailedRidersWidgetFilter.Friends) != 0;
                this.filter = toggleFriends ? DetailedRidersWidgetFilter.Friends : DetailedRidersWidgetFilter.All;
                switch (selectedFilter)
                {
                    case DetailedRidersWidgetFilter.All:
                    case DetailedRidersWidgetFilter.Men:
                    case DetailedRidersWidgetFilter.Women:
                        this.filter |= selectedFilter;
                        break;
                }
                this.categoryButtonLabel.text = this.categoryDropdownOptions[selectedFilter];
            };
            // The toggled style is set while the dropdown is open and cleared when it closes.
            this.ParentScreen.ShowDropdown(dropdown, onClose: () => button.EnableInClassList("toggled", false));
            button.EnableInClassList("toggled", true);
        }

        private void RiderCrossedFinishLine(IRouteRider rider)
        {
            // The HashSet ignores repeat crossings by the same rider.
            this.ridersWhoCrossedFinishLineFirebaseUIDs.Add(rider.FirebaseUid);
        }

        private void RiderRemoved(NetRider netRider)
        {
            // Pairs with RiderConnected so that removed riders stop reporting crossings to this
            // widget.
            netRider.FinishLineCrossed -= RiderCrossedFinishLine;
        }

        private void RiderConnected(NetRider netRider)
        {
            netRider.FinishLineCrossed += RiderCrossedFinishLine;
        }

        void Caliburn.Micro.IHandle<UserSettingsRemoteChangedMessage>.Handle(UserSettingsRemoteChangedMessage message)
        {
            // The power unit is read again when user settings change remotely, so new view models
            // use the current unit. A change published before Init (the screen's first reads of the
            // customization save its defaults) is left to Init, which reads the unit itself.
            this.otherRidersPowerUnit = this.customizationManager?.GetNearbyRidersWidget(this.rideScreenVariant).IndicatorUnit ?? this.otherRidersPowerUnit;
        }
	}
}
