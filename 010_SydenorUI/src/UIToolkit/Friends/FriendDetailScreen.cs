/*
 * Shows an overlay with one friend's profile and, when the friend is on a route or in an event,
 * that activity with a ride or watch action. Awake resolves the managers and LoadViews binds the
 * elements and shows the loading state. SetAddress then starts LoadFriendData, which fetches the
 * friend, the event and the route on a background thread. It returns to the main thread to fill
 * the views through SetData. A status update for the same friend, or a container update request,
 * restarts the load. Each load replaces the shared cancellation source, so an older request is
 * cancelled before it can write to the views.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MPCommon.Messages;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Career;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Event;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.UI.Career.Levels;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.Formatting;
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
using Consts = Sydenor.UI.Common.Consts;

namespace Sydenor.UI.UIToolkit.Friends
{
    using Attribute = Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts.Attribute;
    public class FriendDetailScreen :
        UitkScreen, IAddressableScreen,
        IHandle<FriendStatusUpdateUIMessage>,
        IScaling<DashboardScaling>
    {
        private VisualElement backdrop;
        private Button closeButton;
        private ScrollView contentScroll;

        private VisualElement loading;

        private RemoteImage avatarImage;
        private LevelBadge levelBadge;
        private Label username;
        private Label gender;
        private Label ageGroup;
        private VisualElement country;
        private FlagImage countryFlag;
        private Label countryName;
        private VisualElement clubContainer;
        private RemoteImage clubImage;
        private Button clubButton;

        private VisualElement status;
        private Label statusText;

        private VisualElement activity;
        private Label activityTitle;
        private Label activitySubtitle;
        private RouteProfile activityRouteProfile;
        private RemoteImage activityImage;
        private VisualElement activityAttributes;
        private VisualElement activityTags;


        /// <summary>
        /// Every tag and attribute is cloned from these templates, which come from the first child
        /// of each container, so the layout must provide at least one child there.
        /// </summary>
        private VisualTreeAsset activityAttributeAsset;
        private VisualTreeAsset activityTagAsset;

        private Button rideButton;
        private Button watchButton;

        private IFriendManager friendManager;
        private IEventManager eventManager;
        private IRouteManager routeManager;
        private CareerManager careerManager;

        /// <summary>
        /// The token of the current load is checked after the awaits in LoadFriendData, so a
        /// superseded load stops instead of overwriting newer data.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Only SetAddress assigns this, and only with a FriendDetailScreenAddress, which the
        /// handlers below cast back to read the friend's id.
        /// </summary>
        public IScreenAddress Address { get; private set; }

        protected override bool ApplySafeRightOffset => true;

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;
            friendManager = IoC.Get<IFriendManager>();
            eventManager = IoC.Get<IEventManager>();
            routeManager = IoC.Get<IRouteManager>();
            careerManager = IoC.Get<CareerManager>();
        }

        public override void OnEscape()
        {
            // Escape closes this screen only while it is the topmost one.
            if (!IsOnTop)
                return;

            Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            backdrop = root.AssertQ("Backdrop");
            backdrop.Clicked(Close);

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close);

            contentScroll = root.AssertQ<ScrollView>();

            loading = root.AssertQ("Loading");

            var userInfo = root.AssertQ("UserInfo");
            avatarImage = userInfo.AssertQ<RemoteImage>("AvatarImage");
            levelBadge = userInfo.AssertQ<LevelBadge>();
            username = userInfo.AssertQ<Label>("Username");
            gender = userInfo.AssertQ("Gender").AssertQ<Label>("Value");
            ageGroup = userInfo.AssertQ("Age").AssertQ<Label>("Value");
            country = userInfo.AssertQ("Country");
            countryFlag = country.AssertQ<FlagImage>();
            countryName = country.AssertQ<Label>("Value");
            clubContainer = userInfo.AssertQ("Club");
            clubImage = clubContainer.AssertQ<RemoteImage>("ClubImage");
            clubButton = clubContainer.AssertQ<Button>("ClubButton");

            status = root.AssertQ("Status");
            statusText = status.AssertQ<Label>();

            activity = root.AssertQ("Activity");
            activityTitle = activity.AssertQ<Label>("Title");
            activitySubtitle = activity.AssertQ<Label>("Subtitle");
            activityImage = activity.AssertQ<RemoteImage>("Image");
            activityRouteProfile = activity.AssertQ<RouteProfile>();
            activityAttributes = activity.AssertQ("Attributes");
            // Reads the attribute and tag templates before SetActivity clears those containers.
            activityAttributeAsset = activityAttributes[0].GetTemplate();
            activityTags = activity.AssertQ("Tags");
            activityTagAsset = activityTags[0].GetTemplate();

            rideButton = activity.AssertQ<Button>("RideButton");
            watchButton = activity.AssertQ<Button>("WatchButton");

            // The content stays hidden behind the loading element until SetData has filled it.
            contentScroll.SetDisplay(false);
            loading.SetDisplay(true);
        }

        private void SetData(FriendData friendData, RouteOverview routeOverview, EventDetail eventDetail)
        {
            // Four states count as online, and they drive the "online" class on the status
            // element.
            bool isOnline = friendData.OnlineState.State is
                UserOnlineState.Online or
                UserOnlineState.InTraining or
                UserOnlineState.InEvent or
                UserOnlineState.InWorkout;

            // Looks up the friend's country code without regard to case, so a lowercase code still
            // matches its entry in the list.
            var country = CountryIso3166.Countries.FirstOrDefault(country =>
                string.Equals(country.TwoLetterCode, friendData.CountryCode, StringComparison.InvariantCultureIgnoreCase));

            avatarImage.Url = friendData.AvatarUrl;
            levelBadge.SetLevel(friendData.CareerLevel.GetLevelModel(careerManager));
            username.text = friendData.UserName.ToUpper();

            gender.text = I18n.Get(friendData.Gender == UserGender.Male ? "GenderMale" : "GenderFemale");
            ageGroup.text = new AgeGroup(friendData.Age).ToString();

            // When the code is not in the list, the flag is hidden and the raw code is shown as
            // the name.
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

            if (friendData.Club != null)
            {
                clubContainer.SetDisplay(true);
                clubImage.Url = friendData.Club.LogoUrl;
                clubButton.text = friendData.Club.Name;
                // The handler captures friendData, so the button opens the detail screen of the
                // club shown at that time.
                clubButton.Clicked(() =>
                {
                    Screens.Push(new ClubDetailScreenAddress(friendData.Club.Id));
                });
            }
            else
            {
                clubContainer.SetDisplay(false);
                clubButton.text = string.Empty;
            }

            status.EnableInClassList("online", isOnline);
            statusText.text = friendData.OnlineState.GetOnlineStateText();

            SetActivity(routeOverview, eventDetail, friendData.FirebaseUid);

            loading.SetDisplay(false);
            contentScroll.SetDisplay(true);
        }

        /// <summary>
        /// When no route could be resolved, the whole activity section is hidden. Otherwise it is
        /// filled from the route and, when present, decorated with the event's title, time text and
        /// tags.
        /// </summary>
        private void SetActivity(RouteOverview routeOverview, EventDetail eventDetail, string fuid)
        {
            if (routeOverview == null)
            {
                activity.SetDisplay(false);
                return;
            }

            activity.SetDisplay(true);

            // An event's title takes precedence over the route name. The subtitle is given null
            // when there is no event.
            activityTitle.text = eventDetail?.Title ?? routeOverview.Name;
            activitySubtitle.SetTextOrHide(eventDetail == null ? null : EventTimeHelper.GetEventTimeStatusText(eventDetail.StartTimeUtc, eventDetail.Status, eventDetail.Type));
            activityImage.Url = routeOverview.Thumbnail;
            activityRouteProfile.SetData(routeOverview.SimplifiedGeometryPoints, routeOverview.AscendedMeters, 0f);

            // Tags and attributes are cleared before they are rebuilt, so repeated loads do not
            // accumulate them.
            activityTags.Clear();

            // EventTypeTag returns null for event types other than race and group ride, and the
            // tag is still added with that text.
            if (eventDetail != null)
                AddActivityTag(EventTypeTag(eventDetail.Type));

            // Official events get an extra tag that has no text, only the icon.
            if (eventDetail?.IsOfficial == true)
                AddActivityTag(null, Consts.Colors.Design3.NonContextual.JonquilYellow.Default, null, "Images/Vector/icon-sydenor", Consts.Colors.Design3.NonContextual.DarkInkBlue.Default);

            activityAttributes.Clear();

            // The attributes appear in this order: distance, climb, estimated time and coins, with
            // the coin value coloured yellow.
            AddActivityAttribute(new ApiBaseFormatters.Distance(routeOverview.DistanceMeters).GetFormattedValue(), "Images/Vector/icon-distance");
            AddActivityAttribute(new ApiBaseFormatters.Climb(routeOverview.AscendedMeters).GetFormattedValue(), "Images/Vector/icon-elevation");
            AddActivityAttribute(new ApiBaseFormatters.EstimatedTime(routeOverview.EstimatedTime.TotalSeconds).GetFormattedValue(), "Images/Vector/icon-eta");
            AddActivityAttribute(new ApiBaseFormatters.Coins(routeOverview.CoinsForCompletion).GetFormattedValue(), "Images/Vector/icon-coin", Consts.Colors.Design3.NonContextual.JonquilYellow.Default);

            SetActivityAction(routeOverview, eventDetail, fuid);
        }

        private void SetActivityAction(RouteOverview routeOverview, EventDetail eventDetail, string fuid)
        {
            // Both buttons are hidden first and at most one is shown. A route without an event
            // shows ride, a watchable event shows watch, and an event that cannot be watched shows
            // neither.
            rideButton.SetDisplay(false);
            watchButton.SetDisplay(false);

            if (eventDetail == null)
            {
                rideButton.Clicked(() =>
                {
                    // Teleports the local user to the friend on the friend's current route.
                    UIController.Instance.AppCommandDispatcher.Dispatch(new TeleportToFriendCommand(fuid, routeOverview.Id));
                }, "join");

                rideButton.SetDisplay(true);
            }
            else if (eventDetail.IsWatchable)
            {
                watchButton.Clicked(() =>
                {
                    // Uses the event's own route id together with the event id.
                    UIController.Instance.AppCommandDispatcher.Dispatch(new TeleportToFriendCommand(fuid, eventDetail.Route.Id, eventDetail.Id));
                }, "watch");

                watchButton.SetDisplay(true);
            }
        }

        private void AddActivityTag(
            string text,
            Color? backgroundColor = null,
            Color? textColor = null,
            string iconPath = null,
            Color? iconColor = null)
        {
            activityTags.Add(new Tag(activityTagAsset.CloneTree(), text, backgroundColor, textColor, iconPath, iconColor).Root);
        }

        private void AddActivityAttribute(string value, string iconPath, Color? labelColor = null, Color? iconColor = null)
        {
            activityAttributes.Add(new Attribute(activityAttributeAsset.CloneTree(), value, iconPath, labelColor, iconColor).Root);
        }

        /// <summary>
        /// The close button gets the default focus. Every focusable element under the root is given
        /// the root as its target in all four directions.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            navigation.Default = closeButton;

            var all = root.Query();

            all = all.Where(x => x.focusable);

            foreach (var item in all.ToList())
            {
                item.Navigation(navigation)
                    .Left(root)
                    .Right(root)
                    .Up(root)
                    .Down(root);
            }
        }

        public void SetAddress(IScreenAddress address)
        {
            // Any other address type is rejected with an exception naming the expected and the
            // actual type.
            if (address is not FriendDetailScreenAddress typed)
                throw new ArgumentOutOfRangeException(nameof(address), $"For {GetType().Name} expected {nameof(FriendDetailScreenAddress)} but got {address.GetType().Name}");

            Address = typed;

            BaseController.SetScreenAddress(address);

            ScreenAnalytics = new AddressableScreenAnalyticsData(address);

            // Cancels any load still running before starting one for the new address. A failure of
            // this first load closes the screen.
            cts?.Cancel();
            cts = new CancellationTokenSource();

            LoadFriendData(typed.FriendFirebaseUid, false, cts.Token).AsyncCall();
        }

        private async Task LoadFriendData(string firebaseUid, bool reload, CancellationToken ct)
        {
            // The fetches below run off the main thread, and the views are only touched after
            // switching back.
            await Awaitable.BackgroundThreadAsync();

            try
            {
                // Load friend data.
                FriendData friend = await friendManager.GetFriendAsync(firebaseUid, ct);

                // Stops when the screen object now reports itself as null, as a destroyed Unity
                // object does, because it was destroyed while awaiting.
                if (this == null)
                    return;

                ct.ThrowIfCancellationRequested();

                // A missing friend is treated like any other failure and goes to the general
                // catch.
                if (friend == null)
                    throw new Exception("Friend data is null");

                var onlineState = friend.OnlineState;
                string eventId = onlineState.EventId;

                // The event is only fetched when the online state names one, and this call is not
                // given the cancellation token.
                EventDetail eventDetail =
                    string.IsNullOrEmpty(eventId) ? null : await eventManager.GetEventDetailAsync(eventId);

                // The route id from the online state takes precedence. For example, a friend whose
                // state has no route id but an event id whose event has route 12 resolves to route
                // 12, and with neither source no route is loaded.
                int? routeId = onlineState.RouteId ?? eventDetail?.Route?.Id;

                RouteOverview routeOverview =
                    routeId != null ? await routeManager.GetRouteOverviewAsync(routeId.Value) : null;

                // Switches back to the main thread because SetData writes to UI elements.
                await Awaitable.MainThreadAsync();

                if (this == null)
                    return;

                ct.ThrowIfCancellationRequested();

                SetData(friend, routeOverview, eventDetail);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // A cancelled load is silently ignored, while any other failure is logged with the
                // friend's id.
                Log.Warn(ex, "Failed to load friend data for firebaseUid {firebaseUid}", firebaseUid);

                // A reload keeps the content already shown when it fails. The first load, or one
                // started by a status update, closes the screen instead.
                if (!reload)
                {
                    // The exception may have surfaced on the background thread, so Close is called
                    // only after returning to the main thread.
                    await Awaitable.MainThreadAsync();
                    Close();
                }
            }
        }

        private static string EventTypeTag(EventType type)
        {
            return type switch
            {
                EventType.Race => I18n.Get("EventTileTypeRaceTag"),
                EventType.GroupRide => I18n.Get("EventTileTypeGroupRideTag"),
                _ => null,
            };
        }

        void IHandle<FriendStatusUpdateUIMessage>.Handle(FriendStatusUpdateUIMessage message)
        {
            // The id is null before any address has been set, so messages that arrive earlier
            // trigger nothing.
            string firebaseUid = ((FriendDetailScreenAddress)Address)?.FriendFirebaseUid;

            // Only updates about the friend on screen restart the load, and they reload with
            // reload set to false, so a failure here closes the screen.
            if (firebaseUid != null && message.CallerFirebaseUID == firebaseUid)
            {
                cts?.Cancel();
                cts = new CancellationTokenSource();

                LoadFriendData(firebaseUid, false, cts.Token).AsyncCall();
            }
        }

        void IAddressableScreen.RequestContainerUpdate()
        {
            string firebaseUid = ((FriendDetailScreenAddress)Address)?.FriendFirebaseUid;

            cts?.Cancel();
            cts = new CancellationTokenSource();

            // Reloads with reload set to true, so a failed refresh leaves the current content in
            // place instead of closing the screen.
            LoadFriendData(firebaseUid, true, cts.Token).AsyncCall();
        }
    }
}
