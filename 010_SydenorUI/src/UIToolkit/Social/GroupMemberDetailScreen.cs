/*
 * Shows an overlay with a group member's profile: avatar, level, name, gender, age group, country,
 * online status, an owner tag and, for members in the friends list, the route or event they are on
 * with a ride or watch button. SetAddress, or RequestContainerUpdate for a reload, cancels the
 * previous load's token and starts LoadGroupMemberData. That method fetches data on a background
 * thread, then returns to the main thread to fill the views. A friend goes through SetFriendData
 * and SetActivity; anyone else goes through SetData, which hides the activity block. LoadViews
 * must have captured the elements and template assets before any load finishes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MPCommon.Messages;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Career;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Event;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Social;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Career.Levels;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.Screens;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Event.Common;
using Sydenor.UI.Training.Command;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Elements;
using Button = UnityEngine.UIElements.Button;
using Attribute = Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts.Attribute;
using EventType = Sydenor.Backend.Event.Model.EventType;

namespace Sydenor.UI.UIToolkit.Social
{
    public class GroupMemberDetailScreen : UitkScreen, IAddressableScreen, IScaling<DashboardScaling>
    {
        private VisualElement backdrop;
        private Button closeButton;
        private ScrollView contentScroll;
        private VisualElement loading;

        private VisualElement tags;
        private VisualTreeAsset tagAsset;

        private RemoteImage avatarImage;
        private LevelBadge levelBadge;
        private Label username;
        private Label gender;
        private Label ageGroup;
        private VisualElement country;
        private FlagImage countryFlag;
        private Label countryName;
        private VisualElement status;
        private Label statusText;

        private VisualElement activity;
        private Label activityTitle;
        private Label activitySubtitle;
        private RouteProfile activityRouteProfile;
        private RemoteImage activityImage;
        private VisualElement activityAttributes;
        private VisualElement activityTags;

        private VisualTreeAsset activityAttributeAsset;
        private VisualTreeAsset activityTagAsset;

        private Button rideButton;
        private Button watchButton;

        private IFriendManager friendManager;
        private IEventManager eventManager;
        private IRouteManager routeManager;
        private CareerManager careerManager;
        /// <summary>
        /// Cancelled and replaced on every SetAddress and RequestContainerUpdate, so an older load
        /// in flight sees cancellation through its token.
        /// </summary>
        private CancellationTokenSource cts;

        private GroupMembersController membersController;

        /// <summary>
        /// Copied from the address in SetAddress; only SetData reads it, and SetFriendData fills
        /// the status row without changing whether it is shown.
        /// </summary>
        private bool showStatus;
        private bool isOwner;

        protected override bool ApplySafeRightOffset => true;

        public IScreenAddress Address { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;

            friendManager = IoC.Get<IFriendManager>();
            eventManager = IoC.Get<IEventManager>();
            routeManager = IoC.Get<IRouteManager>();
            careerManager = IoC.Get<CareerManager>();

            membersController = new GroupMembersController();
        }

        /// <summary>
        /// Escape closes the screen only when it is topmost, so a key press meant for a screen
        /// above it is ignored here.
        /// </summary>
        public override void OnEscape()
        {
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
            backdrop.Clicked(Close);

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close, "close-button");

            contentScroll = root.AssertQ<ScrollView>();
            loading = root.AssertQ("Loading");

            var userInfo = root.AssertQ("UserInfo");

            tags = userInfo.AssertQ("TagList");
            // The first child in the markup serves only as a template: its asset is kept for
            // cloning in SetTags, and the list is emptied so nothing is shown until a load
            // finishes.
            tagAsset = tags[0].GetTemplate();
            tags.Clear();

            avatarImage = userInfo.AssertQ<RemoteImage>("AvatarImage");
            levelBadge = userInfo.AssertQ<LevelBadge>();
            username = userInfo.AssertQ<Label>("Username");
            gender = userInfo.AssertQ("Gender").AssertQ<Label>("Value");
            ageGroup = userInfo.AssertQ("Age").AssertQ<Label>("Value");
            country = userInfo.AssertQ("Country");
            countryFlag = country.AssertQ<FlagImage>();
            countryName = country.AssertQ<Label>("Value");
            status = root.AssertQ("Status");
            statusText = status.AssertQ<Label>();

            activity = root.AssertQ("Activity");
            activityTitle = activity.AssertQ<Label>("Title");
            activitySubtitle = activity.AssertQ<Label>("Subtitle");
            activityImage = activity.AssertQ<RemoteImage>("Image");
            activityRouteProfile = activity.AssertQ<RouteProfile>();
            activityAttributes = activity.AssertQ("Attributes");
            // The attribute and tag lists keep their template children for now; SetActivity clears
            // both before adding its own items.
            activityAttributeAsset = activityAttributes[0].GetTemplate();
            activityTags = activity.AssertQ("Tags");
            activityTagAsset = activityTags[0].GetTemplate();
            rideButton = activity.AssertQ<Button>("RideButton");
            watchButton = activity.AssertQ<Button>("WatchButton");

            // Content stays hidden behind the loading indicator until SetData or SetFriendData
            // swaps the two.
            contentScroll.SetDisplay(false);
            loading.SetDisplay(true);
        }

        private void SetData(GroupMemberDetailData memberData)
        {
            // These four states count as online; the "online" class is off for any other state.
            // Keep this list in step with the one in SetFriendData.
            var online = memberData.Status is UserOnlineState.Online or UserOnlineState.InTraining or UserOnlineState.InEvent or UserOnlineState.InWorkout;

            // The lookup ignores case, so "de" matches an entry whose TwoLetterCode is "DE"; a
            // code with no match leaves country null, and the branch below hides the flag and
            // shows the raw code.
            var country = CountryIso3166.Countries.FirstOrDefault(country => string.Equals(country.TwoLetterCode, memberData.CountryCode, StringComparison.OrdinalIgnoreCase));

            avatarImage.Url = memberData.ProfileImageUrl;
            levelBadge.SetLevel(memberData.CareerLevel.GetLevelModel(careerManager));
            username.text = memberData.UserName.ToUpper();
            // Any value other than Male, not just Female, shows the GenderFemale text.
            gender.text = I18n.Get(memberData.UserGender == UserGender.Male ? "GenderMale" : "GenderFemale");

            // With no age the label is left as it was, which is the markup text on a first load or
            // the value from an earlier load.
            if (memberData.Age.HasValue)
            {
                ageGroup.text = new AgeGroup(memberData.Age.Value).ToString();
            }

            if (country == null)
            {
                countryFlag.SetDisplay(false);
                countryName.text = memberData.CountryCode;
            }
            else
            {
                countryFlag.SetDisplay(true);
                countryFlag.CountryCode = country.TwoLetterCode;
                countryName.text = country.ThreeLetterCode;
            }

            // The status row is shown only when the address asked for it; when it is hidden, the
            // online class and text are not updated.
            this.status.SetDisplay(showStatus);

            if(showStatus)
            {
                this.status.EnableInClassList("online", online);
                statusText.text = GroupMemberExtensions.GetOnlineStateText(memberData.Status);
            }

            // Group member data has no route or event, so the activity block is always hidden on
            // this path.
            activity.SetDisplay(false);

            // Tags are rebuilt on each successful load, including reloads.
            SetTags();

            loading.SetDisplay(false);
            contentScroll.SetDisplay(true);
        }

        private void SetFriendData(FriendData friendData, RouteOverview routeOverview, EventDetail eventDetail)
        {
            // Same set of online states as in SetData; a change to one list must be made in the
            // other.
            var online = friendData.OnlineState.State is UserOnlineState.Online or UserOnlineState.InTraining or UserOnlineState.InEvent or UserOnlineState.InWorkout;

            var country = CountryIso3166.Countries.FirstOrDefault(country => string.Equals(country.TwoLetterCode, friendData.CountryCode, StringComparison.OrdinalIgnoreCase));

            avatarImage.Url = friendData.AvatarUrl;
            levelBadge.SetLevel(friendData.CareerLevel.GetLevelModel(careerManager));
            username.text = friendData.UserName.ToUpper();
            gender.text = I18n.Get(friendData.Gender == UserGender.Male ? "GenderMale" : "GenderFemale");
            // Unlike SetData, the age here is not optional and the label is always overwritten.
            ageGroup.text = new AgeGroup(friendData.Age).ToString();

            if (country == null)
            {
                countryFlag.SetDisplay(false);
                countryName.text = friendData.CountryCode;
            }
            else
            {
                countryFlag.SetDisplay(true);
                countryFlag.CountryCode = country.TwoLetterCode;
                countryName.text = country.ThreeLetterCode;
            }

            // No showStatus check here: the class and text are set, but the row's visibility is
            // left as it was.
            this.status.EnableInClassList("online", online);
            statusText.text = friendData.OnlineState.GetOnlineStateText();

            SetActivity(routeOverview, eventDetail, friendData.FirebaseUid);

            SetTags();

            loading.SetDisplay(false);
            contentScroll.SetDisplay(true);
        }

        /// <summary>
        /// Without a route overview the whole block is hidden, even if an event was found. The
        /// title prefers the event title over the route name, and the subtitle gets null when there
        /// is no event.
        /// </summary>
        private void SetActivity(RouteOverview routeOverview, EventDetail eventDetail, string fuid)
        {
            if (routeOverview == null)
            {
                activity.SetDisplay(false);
                return;
            }

            activity.SetDisplay(true);

            activityTitle.text = (eventDetail?.Title ?? routeOverview.Name)?.ToUpper();
            activitySubtitle.SetTextOrHide(eventDetail == null ? null : EventTimeHelper.GetEventTimeStatusText(eventDetail.StartTimeUtc, eventDetail.Status, eventDetail.Type));
            activityImage.Url = routeOverview.Thumbnail;
            activityRouteProfile.SetData(routeOverview.SimplifiedGeometryPoints, routeOverview.AscendedMeters, 0);

            // Cleared first so that a reload replaces the tags from the previous load instead of
            // adding to them.
            activityTags.Clear();

            // Only Race and GroupRide map to a label; any other event type gives null and adds no
            // type tag.
            if (eventDetail != null)
            {
                var type = EventTypeTag(eventDetail.Type);

                if (type != null)
                {
                    AddTag(type);
                }
            }

            // Official events get an extra icon-only tag with no text.
            if (eventDetail?.IsOfficial == true)
            {
                AddTag(iconPath: "Images/Vector/icon-sydenor", iconColor: Colors.Design3.NonContextual.DarkInkBlue.Default, backgroundColor: Colors.Design3.NonContextual.JonquilYellow.Default);
            }

            // Rebuilt from scratch on each call, in a fixed order: distance, climb, estimated
            // time, coins.
            activityAttributes.Clear();

            AddAttribute(new Distance(routeOverview.DistanceMeters).GetFormattedValue(), "Images/Vector/icon-distance");
            AddAttribute(new Climb(routeOverview.AscendedMeters).GetFormattedValue(), "Images/Vector/icon-elevation");
            // EstimatedTime takes the duration in seconds, so a 90-minute route passes 5400.
            AddAttribute(new EstimatedTime(routeOverview.EstimatedTime.TotalSeconds).GetFormattedValue(), "Images/Vector/icon-eta");
            AddAttribute(new Coins(routeOverview.CoinsForCompletion).GetFormattedValue(), "Images/Vector/icon-coin", labelColor: Colors.Design3.NonContextual.JonquilYellow.Default);

            SetActivityAction(routeOverview, eventDetail, fuid);
        }

        /// <summary>
        /// Both buttons start hidden. With no event the ride button teleports to the friend on the
        /// route; with a watchable event the watch button teleports with both route and event ids;
        /// a non-watchable event leaves both hidden.
        /// </summary>
        private void SetActivityAction(RouteOverview routeOverview, EventDetail eventDetail, string fuid)
        {
            rideButton.SetDisplay(false);
            watchButton.SetDisplay(false);

            if (eventDetail == null)
            {
                // The lambda captures fuid and routeOverview from this load, so a click uses the
                // data that was on screen when the button was set up.
                rideButton.Clicked((() => UIController.Instance.AppCommandDispatcher.Dispatch(new TeleportToFriendCommand(fuid, routeId: routeOverview.Id))), "join");
                rideButton.SetDisplay(true);
                return;
            }


            if (eventDetail.IsWatchable)
            {
                watchButton.Clicked((() => UIController.Instance.AppCommandDispatcher.Dispatch(new TeleportToFriendCommand(fuid, routeId: eventDetail.Route.Id, eventId: eventDetail.Id))), "watch");
                watchButton.SetDisplay(true);
            }
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // The close button gets the initial focus.
            navigation.Default = closeButton;

            // Every focusable element, found once at setup, has all four directions set to root.
            foreach (var element in root.Query().Where(x => x.focusable).ToList())
            {
                element.Navigation(navigation).Left(root).Right(root).Up(root).Down(root);
            }
        }

        /// <summary>
        /// Accepts only a GroupMemberDetailScreenAddress and throws for any other address type. It
        /// stores the status and owner flags before starting the first load, so SetData and SetTags
        /// read this address's values.
        /// </summary>
        public void SetAddress(IScreenAddress address)
        {
            if (address is not GroupMemberDetailScreenAddress a)
            {
                throw new ArgumentOutOfRangeException(nameof(address), $"For {GetType().Name} expected {nameof(GroupMemberDetailScreenAddress)} but got {address.GetType().Name}");
            }

            Address = a;
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);
            BaseController.SetScreenAddress(address);
            showStatus = a.ShowStatus;
            isOwner = a.IsOwner;

            cts?.Cancel();
            cts = new CancellationTokenSource();

            // reload is false, so a failed first load closes the screen.
            LoadGroupMemberData(a.MemberId, false, cts.Token).AsyncCall();
        }

        /// <summary>
        /// Starts on a background thread for the fetches and switches to the main thread before
        /// touching any view element. It checks for cancellation and for a destroyed screen between
        /// steps.
        /// </summary>
        private async Task LoadGroupMemberData(string firebaseUid, bool reload, CancellationToken ct)
        {
            await Awaitable.BackgroundThreadAsync();

            try
            {
                var friendsList = await friendManager.GetAllFriendsAsync(ct);
                var friend = friendsList.Find(f => f.FirebaseUid == firebaseUid);

                // Unity's overloaded equality makes a destroyed component compare equal to null,
                // so this stops work if the screen was destroyed while the fetch was awaited.
                if (this == null)
                {
                    return;
                }

                // The token is checked only here and passed to the friends and member fetches; the
                // event and route lookups below are not given it.
                ct.ThrowIfCancellationRequested();

                if (friend != null)
                {
                    var onlineState = friend.OnlineState;
                    var eventId = onlineState.EventId;
                    EventDetail eventDetail = null;

                    if (!string.IsNullOrEmpty(eventId))
                    {
                        eventDetail = await eventManager.GetEventDetailAsync(eventId);
                    }

                    // The online state's route wins; otherwise the event's route is used. For
                    // example, a friend in an event whose online state has no RouteId gets the
                    // route from the event detail, and with neither there is no activity.
                    var routeId = onlineState.RouteId ?? eventDetail?.Route?.Id;
                    RouteOverview routeOverview = null;

                    if (routeId != null)
                    {
                        routeOverview = await routeManager.GetRouteOverviewAsync(routeId.Value);
                    }

                    // Back on the main thread before the destroy check and before any UI update.
                    await Awaitable.MainThreadAsync();

                    if (this == null)
                    {
                        return;
                    }

                    SetFriendData(friend, routeOverview, eventDetail);
                }
                else
                {
                    var memberData = await membersController.GetGroupMemberDetailAsync(firebaseUid, true, ct);

                    await Awaitable.MainThreadAsync();

                    // A null result is turned into an exception so it takes the failure path
                    // below: the screen closes on a first load, and only a warning is logged on a
                    // reload.
                    if (memberData == null)
                    {
                        throw new Exception("Group member data is null");
                    }

                    if (this == null)
                    {
                        return;
                    }

                    SetData(memberData);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is caught before the general handler, so a superseded load ends
                // without logging and leaves the current view untouched.
                return;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to load friend data for firebaseUid {firebaseUid}",
                    firebaseUid);

                // On a reload the previously shown content stays; only a first load closes the
                // screen on failure.
                if (!reload)
                {
                    await Awaitable.MainThreadAsync();
                    Close();
                }

                return;
            }
        }

        private static string EventTypeTag(EventType type)
        {
            switch (type)
            {
                case EventType.Race:
                    return I18n.Get("EventTileTypeRaceTag");
                case EventType.GroupRide:
                    return I18n.Get("EventTileTypeGroupRideTag");
                default:
                    return null;
            }
        }

        /// <summary>
        /// Cleared first so that repeated loads do not stack owner tags; only owners get a tag.
        /// </summary>
        private void SetTags()
        {
            tags.Clear();
            if (isOwner)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("SocialOwner"), Colors.Design3.NonContextual.ElectricIndigo.Default).Root);
            }
        }

        /// <summary>
        /// Reloads the member from the stored address with reload set to true. SetAddress must have
        /// run first, since Address is set only there and the cast is used directly.
        /// </summary>
        void IAddressableScreen.RequestContainerUpdate()
        {
            cts?.Cancel();
            cts = new CancellationTokenSource();

            LoadGroupMemberData(((GroupMemberDetailScreenAddress)Address).MemberId, true, cts.Token).AsyncCall();
        }

        /// <summary>
        /// Each call clones a fresh copy of the activity tag template; all parameters are optional,
        /// so a tag can be text-only or icon-only.
        /// </summary>
        private void AddTag(string text = null, Color? backgroundColor = null, Color? textColor = null, string iconPath = null, Color? iconColor = null)
        {
            activityTags.Add(new Tag(activityTagAsset.CloneTree(), text, backgroundColor, textColor, iconPath, iconColor).Root);
        }

        private void AddAttribute(string value, string iconPath, Color? labelColor = null, Color? iconColor = null)
        {
            // Each attribute is a new clone of the template taken from the markup's first
            // attribute child.
            activityAttributes.Add(new Attribute(activityAttributeAsset.CloneTree(), value, iconPath, labelColor, iconColor).Root);
        }
    }
}
