/*
 * Shows another user's profile as an overlay screen, with avatar, level, demographics, club,
 * online status, current activity and club challenge routes. Setting the address cancels any
 * earlier load and starts a new one through the controller. When the data arrives, every section
 * is filled, and the club challenge locked routes are then fetched as a second, separate request.
 * All loads and the poke request share one cancellation source, so a newer reload makes older
 * results be discarded. Friend status messages and container update requests reload the same user.
 * LoadViews must run before any data is applied, because it caches the elements and row templates
 * the setters use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MPCommon.Messages;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ClubChallenge;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Workout.ControlWorkout.Model;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Event.Common;
using Sydenor.UI.Training.Command;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.Workout.Common;
using Sydenor.UI.Workout.Content.ControlWorkout;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using Attribute = Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts.Attribute;

namespace Sydenor.UI.UIToolkit.Detail.User
{
    /// <summary>
    /// Detail screen displayed when a user tile is clicked from social screens
    /// </summary>
    public class UserDetailScreen : UitkScreen, IAddressableScreen, IHandle<FriendStatusUpdateUIMessage>, IScaling<DashboardScaling>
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
        private VisualElement ageContainer;
        private Label ageGroup;
        private VisualElement country;
        private FlagImage countryFlag;
        private Label countryName;
        private VisualElement clubSeparator;
        private VisualElement clubContainer;
        private RemoteImage clubImage;
        private Button clubButton;
        private VisualElement status;
        private Label statusText;
        private VisualElement activity;
        private Label activityTitle;
        private Label activitySubtitle;
        private RouteProfile activityRouteProfile;
        private WorkoutProfile activityWorkoutProfile;
        private VisualElement activityWorkoutBackground;
        private VisualElement activityShadow;
        private RemoteImage activityImage;
        private VisualElement activityAttributes;
        private VisualElement activityTags;
        private VisualTreeAsset activityAttributeAsset;
        private VisualTreeAsset activityTagAsset;
        private Button joinButton;
        private Button startWorkoutButton;
        private Button watchButton;
        private VisualElement clubChallengeRoutes;
        private Label clubChallengeRoutesCount;
        private VisualElement clubChallengeRoutesList;
        private VisualTreeAsset clubChallengeRouteAsset;
        private VisualElement clubChallengePoke;
        private Label clubChallengePokeLabel;
        private Button clubChallengePokeButton;
        /// <summary>
        /// Challenge id from the most recent locked routes result; PokeUser needs it and returns
        /// early while it is null or empty.
        /// </summary>
        private string clubChallengeId;
        /// <summary>
        /// Set in CreateController and used for every async load and for the poke request.
        /// </summary>
        private UserDetailScreenController controller;
        private ClubChallengeManager clubChallengeManager;
        /// <summary>
        /// Replaced on each Reload after the previous source is cancelled, so only the latest load,
        /// and any poke started after it, keeps a live token.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Stays null until a load succeeds; PokeUser and the poke label both read it.
        /// </summary>
        private UserDetailData user;
        /// <summary>
        /// Firebase uid of the signed-in user, or null if there is none; used to mark own route
        /// locks and to hide the poke for one's own profile.
        /// </summary>
        private string currentUserId;
        /// <summary>
        /// Copied from the address in SetAddress and passed to every LoadAsync call, so a reload
        /// uses the same options.
        /// </summary>
        private bool showStatus;
        private bool isOwner;

        protected override bool ApplySafeRightOffset => true;

        public IScreenAddress Address { get; private set; }

        /// <summary>
        /// Create custom screen controller
        /// </summary>
        protected override UitkScreenController CreateController()
        {
            // Keeps a typed reference to the controller added to the GameObject, so the load and
            // poke methods can call its specific async methods.
            return controller = gameObject.AddComponent<UserDetailScreenController>();
        }

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
            clubChallengeManager = IoC.Get<ClubChallengeManager>();
            // Read once at startup; the null-conditional leaves the id null when no user profile
            // is available.
            currentUserId = IoC.Get<IUserProfileManager>().GetUser()?.FirebaseUid;
        }

        public override void OnEscape()
        {
            // Escape is ignored while another screen is stacked above this one, so only the
            // topmost screen closes.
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
            // A click on the backdrop outside the card closes the screen, the same as the close
            // button.
            backdrop.Clicked(Close);
            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close, "close-button");
            contentScroll = root.AssertQ<ScrollView>();
            loading = root.AssertQ("Loading");

            var userInfo = root.AssertQ("UserInfo");
            tags = userInfo.AssertQ("TagList");
            // The first child in the markup is the row template: its template is captured, then
            // the list is cleared so only rows built from data remain. This requires the list to
            // have at least one child in the layout.
            tagAsset = tags[0].GetTemplate();
            tags.Clear();
            avatarImage = userInfo.AssertQ<RemoteImage>("AvatarImage");
            levelBadge = userInfo.AssertQ<LevelBadge>();
            username = userInfo.AssertQ<Label>("Username");
            gender = userInfo.AssertQ("Gender").AssertQ<Label>("Value");
            ageContainer = userInfo.AssertQ("Age");
            ageGroup = ageContainer.AssertQ<Label>("Value");
            country = userInfo.AssertQ("Country");
            countryFlag = country.AssertQ<FlagImage>();
            countryName = country.AssertQ<Label>("Value");
            clubSeparator = userInfo.AssertQ("Separator");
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
            activityWorkoutProfile = activity.AssertQ<WorkoutProfile>();
            activityWorkoutBackground = activity.AssertQ("WorkoutBackground");
            activityShadow = activity.AssertQ("Shadow");
            activityAttributes = activity.AssertQ("Attributes");
            // Same template capture as the tag list; these placeholder children are not cleared
            // here because SetActivity clears both lists before filling them.
            activityAttributeAsset = activityAttributes[0].GetTemplate();
            activityTags = activity.AssertQ("Tags");
            activityTagAsset = activityTags[0].GetTemplate();
            joinButton = activity.AssertQ<Button>("JoinButton");
            startWorkoutButton = activity.AssertQ<Button>("StartWorkoutButton");
            watchButton = activity.AssertQ<Button>("WatchButton");

            clubChallengeRoutes = root.AssertQ("ClubChallengeRoutes");
            clubChallengeRoutesCount = clubChallengeRoutes.AssertQ<Label>("RoutesCount");
            clubChallengeRoutesList = clubChallengeRoutes.AssertQ("RoutesList");
            // The route list placeholder provides the tile template and is then removed.
            clubChallengeRouteAsset = clubChallengeRoutesList[0].GetTemplate();
            clubChallengeRoutesList.Clear();
            clubChallengePoke = clubChallengeRoutes.AssertQ("Poke");
            clubChallengePokeLabel = clubChallengePoke.AssertQ<Label>("PokeLabel");
            clubChallengePokeButton = clubChallengePoke.AssertQ<Button>("PokeButton");
            // A poke runs in the background; PokeUser guards itself against missing data.
            clubChallengePokeButton.Clicked(() => PokeUser().AsyncCall());

            // Starting state: spinner visible, content and challenge section hidden until SetData
            // and SetClubChallenge run.
            clubChallengeRoutes.SetDisplay(false);
            contentScroll.SetDisplay(false);
            loading.SetDisplay(true);
        }

        private void SetData(UserDetailData data)
        {
            // Matches the two-letter code case-insensitively, so "de" finds the "DE" entry; when
            // nothing matches, countryInfo is null.
            var countryInfo = CountryIso3166.Countries.FirstOrDefault(country =>
                string.Equals(country.TwoLetterCode, data.CountryCode, StringComparison.OrdinalIgnoreCase));

            avatarImage.Url = data.AvatarUrl;
            levelBadge.SetDisplay(data.CareerLevel != null);
            levelBadge.SetLevel(data.CareerLevel);
            username.text = data.UserName?.ToUpper();
            // Only the default enum value maps to the male label; any other value shows the female
            // label.
            gender.text = I18n.Get(data.Gender == default ? "GenderMale" : "GenderFemale");

            ageContainer.SetDisplay(data.Age.HasValue);
            if (data.Age.HasValue)
            {
                // The age is shown as its AgeGroup text rather than as a number.
                ageGroup.text = new AgeGroup(data.Age.Value).ToString();
            }

            // An unknown code hides the flag and shows the raw code. A known code shows its flag
            // and three-letter code, so "de" is shown as its ISO three-letter form.
            if (countryInfo == null)
            {
                countryFlag.SetDisplay(false);
                countryName.text = data.CountryCode;
            }
            else
            {
                countryFlag.SetDisplay(true);
                countryFlag.CountryCode = countryInfo.TwoLetterCode;
                countryName.text = countryInfo.ThreeLetterCode;
            }

            SetClub(data.Club);

            status.SetDisplay(data.ShowStatus);
            status.EnableInClassList("online", data.IsOnline);
            statusText.text = data.StatusText;

            SetTags(data.IsOwner);
            SetActivity(data.Activity, data.FirebaseUid);
            // Hides the challenge section and clears old tiles until LoadClubChallengeRoutes
            // supplies fresh data.
            SetClubChallenge(null);

            // The loading spinner is swapped for the content only after every section has been
            // filled.
            loading.SetDisplay(false);
            contentScroll.SetDisplay(true);
        }

        private void SetClub(UserCurrentClubSnapshot club)
        {
            // With no club, both the separator and the club block are hidden and the button text
            // is emptied.
            clubSeparator.SetDisplay(club != null);
            clubContainer.SetDisplay(club != null);
            if (club == null)
            {
                clubButton.text = string.Empty;
                return;
            }

            clubImage.Url = club.LogoUrl;
            clubButton.text = club.Name;
            // Captures this club's id, so the button opens that club's detail screen.
            clubButton.Clicked(() => Screens.Push(new ClubDetailScreenAddress(club.Id, null, null)), "club");
        }

        private void SetTags(bool owner)
        {
            // Rebuilt on every load; the owner tag is the only tag added here, and only when the
            // owner flag is set.
            tags.Clear();
            if (owner)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("SocialOwner"), Colors.Design3.NonContextual.ElectricIndigo.Default).Root);
            }
        }

        private void SetActivity(UserActivityData activityData, string fuid)
        {
            if (activityData == null)
            {
                // No activity hides the whole card, and no action buttons are configured.
                activity.SetDisplay(false);
                return;
            }

            activity.SetDisplay(true);
            // The subtitle starts hidden on every load; only event activities set it, through
            // SetTextOrHide.
            activitySubtitle.SetDisplay(false);
            activityTags.Clear();
            activityAttributes.Clear();

            switch (activityData.Tile)
            {
                case RouteTileViewModel route:
                    SetRouteActivity(route);
                    break;
                case EventTileViewModel eventTile:
                    SetEventActivity(eventTile);
                    break;
                case WorkoutTileViewModel workout:
                    SetWorkoutActivity(workout);
                    break;
                case ControlWorkoutTileViewModel controlWorkout:
                    SetControlWorkoutActivity(controlWorkout);
                    break;
                default:
                    // An unrecognised tile type hides the card and returns before
                    // SetActivityAction, so no buttons are wired for it.
                    activity.SetDisplay(false);
                    return;
            }

            SetActivityAction(activityData, fuid);
        }

        private void SetRouteActivity(RouteTileViewModel route)
        {
            activityTitle.text = route.Name?.ToUpper();
            ShowRouteImage(route.Thumbnail);
            activityRouteProfile.SetData(route.SimplifiedGeometryPoints, 0f, 0f);

            // Only the highest resolution tag is shown, while AR is independent of it. Example:
            // flags {"hd","4k","ar"} give the tags 4K and AR.
            if (route.Flags.Contains("4k"))
            {
                AddTag("4K");
            }
            else if (route.Flags.Contains("2k"))
            {
                AddTag("2K");
            }
            else if (route.Flags.Contains("hd"))
            {
                AddTag("HD");
            }

            if (route.Flags.Contains("ar"))
            {
                AddTag("AR");
            }

            if (route.IsOfficialContent)
            {
                // A tag with no text, showing only an icon on a yellow background, marks official
                // content.
                AddTag(null, Colors.Design3.NonContextual.JonquilYellow.Default, iconPath: "Images/Vector/icon-sydenor", iconColor: Colors.Design3.NonContextual.DarkInkBlue.Default);
            }

            AddAttribute(new ApiBaseFormatters.Distance(route.DistanceMeters).GetFormattedValue(), "Images/Vector/icon-distance");
            AddAttribute(new ApiBaseFormatters.Climb(route.AscendedMeters).GetFormattedValue(), "Images/Vector/icon-elevation");
            // The estimated time is passed in whole seconds taken from the TimeSpan.
            AddAttribute(new ApiBaseFormatters.EstimatedTime(route.EstimatedTime.TotalSeconds).GetFormattedValue(), "Images/Vector/icon-eta");
            // The coin attribute appears only for a positive reward; zero or less adds nothing.
            if (route.CoinsForCompletion > 0)
            {
                AddAttribute(new ApiBaseFormatters.Coins(route.CoinsForCompletion).GetFormattedValue(), "Images/Vector/icon-coin", Colors.Design3.NonContextual.JonquilYellow.Default);
            }
        }

        private void SetEventActivity(EventTileViewModel eventTile)
        {
            activityTitle.text = eventTile.Title?.ToUpper();
            // The event start time is passed through SyncStartTime before the status text is
            // built; if the helper returns no text, SetTextOrHide keeps the subtitle hidden.
            activitySubtitle.SetTextOrHide(EventTimeHelper.GetEventTimeStatusText(EventTimeHelper.SyncStartTime(eventTile.StartDateTime), eventTile.Status, eventTile.Type));
            ShowRouteImage(eventTile.Thumbnail);
            activityRouteProfile.SetData(eventTile.SimplifiedGeometryPoints, 0f, 0f);

            // Only races and group rides get a type tag; other event types return null and add
            // nothing.
            var typeTag = EventTypeTag(eventTile.Type);
            if (typeTag != null)
            {
                AddTag(typeTag);
            }

            if (eventTile.IsSydenorOfficial)
            {
                AddTag(null, Colors.Design3.NonContextual.JonquilYellow.Default, iconPath: "Images/Vector/icon-sydenor", iconColor: Colors.Design3.NonContextual.DarkInkBlue.Default);
            }

            AddAttribute(new ApiBaseFormatters.Distance(eventTile.DistanceMeters).GetFormattedValue(), "Images/Vector/icon-distance");
            // The climb is cast to int before formatting, which drops any fractional metres.
            AddAttribute(new ApiBaseFormatters.Climb((int)eventTile.AscendedMeters).GetFormattedValue(), "Images/Vector/icon-elevation");
            AddAttribute(new ApiBaseFormatters.RegisteredUsers(eventTile.RegisteredCount).GetFormattedValue(), "Images/Vector/icon-user-check");
            if (eventTile.Coins > 0)
            {
                AddAttribute(new ApiBaseFormatters.Coins(eventTile.Coins).GetFormattedValue(), "Images/Vector/icon-coin", Colors.Design3.NonContextual.JonquilYellow.Default);
            }
        }

        private void SetWorkoutActivity(WorkoutTileViewModel workout)
        {
            activityTitle.text = workout.Name?.ToUpper();
            ShowWorkoutProfile(workout.Segments, workout.Duration);

            // Null or unnamed tags are skipped. Each remaining tag uses a dark background, with
            // the tag's own colour as the text colour.
            if (workout.Tags != null)
            {
                foreach (var tag in workout.Tags)
                {
                    if (tag != null && !string.IsNullOrEmpty(tag.Name))
                    {
                        AddTag(tag.Name, Colors.Design3.NonContextual.DarkInkBlue.Default, tag.GetColor());
                    }
                }
            }

            AddAttribute(new ApiBaseFormatters.ApproxDuration(workout.Duration).GetFormattedValue(), "Images/Vector/icon-stopwatch");
            // The RTL attribute appears only when a value is present and is shown as its plain
            // ToString text.
            if (workout.Rtl.HasValue)
            {
                AddAttribute(workout.Rtl.Value.ToString(), "Images/Vector/icon-rtl");
            }

            if (workout.CoinsForCompletion > 0)
            {
                AddAttribute(new ApiBaseFormatters.Coins(workout.CoinsForCompletion).GetFormattedValue(), "Images/Vector/icon-coin", Colors.Design3.NonContextual.JonquilYellow.Default);
            }
        }

        private void SetControlWorkoutActivity(ControlWorkoutTileViewModel controlWorkout)
        {
            activityTitle.text = controlWorkout.Name?.ToUpper();
            // Control workouts show a fixed coins-per-minute value from the formatter, not a value
            // from the tile.
            AddAttribute(ControlWorkoutFormatter.CoinsPerMinute.GetFormattedValue(), "Images/Vector/icon-coin", Colors.Design3.NonContextual.JonquilYellow.Default);
            ShowControlWorkoutImage(controlWorkout.ImageUrl);
        }

        /// <summary>
        /// Shows only the plain image: the workout graph, its background, the shadow and the route
        /// profile are all hidden.
        /// </summary>
        private void ShowControlWorkoutImage(string imageUrl)
        {
            activityWorkoutBackground.SetDisplay(false);
            activityWorkoutProfile.SetDisplay(false);
            activityShadow.SetDisplay(false);
            activityRouteProfile.SetDisplay(false);
            activityImage.Url = imageUrl;
        }

        /// <summary>
        /// Route and event cards show the thumbnail with a shadow and, by default, the elevation
        /// profile, and hide the workout graph. Every caller here uses the default, so the profile
        /// is always shown.
        /// </summary>
        private void ShowRouteImage(string thumbnailUrl, bool showRouteProfile = true)
        {
            activityWorkoutBackground.SetDisplay(false);
            activityWorkoutProfile.SetDisplay(false);
            activityShadow.SetDisplay(true);
            activityRouteProfile.SetDisplay(showRouteProfile);
            activityImage.Url = thumbnailUrl;
        }

        /// <summary>
        /// Workout cards have no thumbnail: the image is reset and the segment graph is drawn
        /// across the workout duration.
        /// </summary>
        private void ShowWorkoutProfile(IReadOnlyList<WorkoutSegment> segments, float duration)
        {
            activityImage.ResetToDefault();
            activityShadow.SetDisplay(false);
            activityRouteProfile.SetDisplay(false);
            activityWorkoutBackground.SetDisplay(true);
            activityWorkoutProfile.SetDisplay(true);
            activityWorkoutProfile.SetData(segments, duration);
        }

        private void AddTag(string text, Color? backgroundColor = null, Color? textColor = null, string iconPath = null, Color? iconColor = null)
        {
            // Each tag is a fresh clone of the template captured in LoadViews, added to the card's
            // tag row.
            activityTags.Add(new Tag(activityTagAsset.CloneTree(), text, backgroundColor, textColor, iconPath, iconColor).Root);
        }

        private void AddAttribute(string value, string iconPath, Color? labelColor = null, Color? iconColor = null)
        {
            activityAttributes.Add(new Attribute(activityAttributeAsset.CloneTree(), value, iconPath, labelColor, iconColor).Root);
        }

        private void SetActivityAction(UserActivityData activityData, string fuid)
        {
            // All three buttons are hidden first, so buttons from a previous activity are not left
            // on the card after a reload.
            joinButton.SetDisplay(false);
            startWorkoutButton.SetDisplay(false);
            watchButton.SetDisplay(false);

            switch (activityData.Tile)
            {
                case RouteTileViewModel route:
                    // Joining a friend's route needs the activity to be joinable; otherwise no
                    // button is shown.
                    if (!activityData.IsJoinable)
                    {
                        return;
                    }

                    // Teleports to the viewed user, identified by the fuid passed in, on that
                    // route.
                    joinButton.Clicked(() => UIController.Instance.AppCommandDispatcher.Dispatch(new TeleportToFriendCommand(fuid, route.RouteId)), "join");
                    joinButton.SetDisplay(true);
                    break;

                case WorkoutTileViewModel workout:
                    // A plain workout always gets a start button that prepares training for the
                    // workout's id and route.
                    startWorkoutButton.Clicked(() => UIController.Instance.AppCommandDispatcher.Dispatch(
                        new StartTrainingCommand(TrainingPrepareSettingsData.CreateWorkout(workout.Id, workout.RouteId, false))), "start-workout");
                    startWorkoutButton.SetDisplay(true);
                    break;

                case ControlWorkoutTileViewModel controlWorkout:
                    // A control workout is startable only if its tile carries a click action.
                    if (controlWorkout.OnClickAction == null)
                    {
                        return;
                    }

                    startWorkoutButton.Clicked(() => controlWorkout.OnClickAction.Process().AsyncCall(), "start-workout");
                    startWorkoutButton.SetDisplay(true);
                    break;

                case EventTileViewModel eventTile:
                    // Watching needs both a route id and an event id. If either is missing,
                    // neither button is shown, even when the event is joinable.
                    if (!activityData.RouteId.HasValue || string.IsNullOrEmpty(activityData.EventId))
                    {
                        return;
                    }

                    watchButton.Clicked(() => UIController.Instance.AppCommandDispatcher.Dispatch(
                        new TeleportToFriendCommand(fuid, activityData.RouteId.Value, activityData.EventId)), "watch");
                    watchButton.SetDisplay(true);

                    // Join is added beside Watch only when the event is joinable and the tile has
                    // its own click action. Example: joinable with an action shows both buttons;
                    // not joinable shows only Watch.
                    if (activityData.IsJoinable && eventTile.OnTileClickAction != null)
                    {
                        joinButton.Clicked(() => eventTile.OnTileClickAction.Process().AsyncCall(), "join");
                        joinButton.SetDisplay(true);
                    }
                    break;
            }
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);
            // The default focus target is built from the three action buttons, chained with Or,
            // followed by the close button.
            navigation.Default = joinButton.Or(startWorkoutButton).Or(watchButton).Then(closeButton);

            // Every focusable element, tiles included, gets root as its neighbour in all four
            // directions; the list is copied with ToList before the loop.
            var focusables = root.Query().Where(x => x.focusable);
            foreach (var element in focusables.ToList())
            {
                element.Navigation(navigation).Left(root).Right(root).Up(root).Down(root);
            }
        }

        public void SetAddress(IScreenAddress address)
        {
            if (!(address is UserDetailScreenAddress userAddress))
            {
                // Any other address type is rejected with an exception before any state changes.
                throw new ArgumentOutOfRangeException(nameof(address), "For " + GetType().Name + " expected UserDetailScreenAddress but got " + address.GetType().Name);
            }

            Address = userAddress;
            BaseController.SetScreenAddress(address);
            ScreenAnalytics = new AddressableScreenAnalyticsData(address);
            // Both flags are stored so that later reloads send the same options as the first load.
            showStatus = userAddress.ShowStatus;
            isOwner = userAddress.IsOwner;
            // The first load uses reload=false, so a failure closes the screen.
            Reload(userAddress.UserId, false);
        }

        private void Reload(string userId, bool reload)
        {
            // Cancelling the previous token makes an earlier load still in progress discard its
            // result after it resumes.
            cts?.Cancel();
            cts = new CancellationTokenSource();
            LoadUserData(userId, reload, cts.Token).AsyncCall();
        }

        /// <summary>
        /// Handle load user data async.
        /// </summary>
        private async Task LoadUserData(string userId, bool reload, CancellationToken ct)
        {
            try
            {
                var data = await controller.LoadAsync(userId, showStatus, isOwner, ct);
                // Unity's overloaded equality reports a destroyed component as null, so nothing is
                // applied to a screen destroyed during the await.
                if (this == null)
                {
                    return;
                }

                // A newer Reload has cancelled this token, so this stale result is dropped through
                // the cancellation catch.
                ct.ThrowIfCancellationRequested();
                if (data == null)
                {
                    throw new Exception("User data is null");
                }

                user = data;
                SetData(user);
                // Club challenge routes load only after the profile is applied, because
                // SetClubChallenge reads user.UserName. The same token ties this load to this
                // reload.
                LoadClubChallengeRoutes(userId, user.Club?.Id, ct).AsyncCall();
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // Cancellation is swallowed silently; any other failure, including null data, is
                // logged here.
                Log.Warn(e, "Failed to load user data for firebaseUid {firebaseUid}", userId);
                // Failures on the first load or on friend status reloads close the screen.
                // Failures on container updates (reload=true) keep the current content.
                if (!reload)
                {
                    // Returns to Unity's main thread before closing, because the await may have
                    // resumed elsewhere.
                    await Awaitable.MainThreadAsync();
                    Close();
                }
            }
        }

        /// <summary>
        /// Handle club challenge async.
        /// </summary>
        private async Task LoadClubChallengeRoutes(string userId, string userClubId, CancellationToken ct)
        {
            try
            {
                var lockedRoutes = await controller.LoadClubChallengeLockedRoutesAsync(userId, userClubId, ct);
                if (this == null)
                {
                    return;
                }

                // Results from a superseded load are dropped; failures here are only logged and
                // leave the section hidden.
                ct.ThrowIfCancellationRequested();
                SetClubChallenge(lockedRoutes);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to load club challenge locked routes for firebaseUid {firebaseUid}", userId);
            }
        }

        private void SetClubChallenge(UserLockedRoutesData lockedRoutes)
        {
            clubChallengeRoutesList.Clear();
            clubChallengeId = lockedRoutes?.ChallengeId;
            // The poke button is soft-disabled only when the data says the user was already poked;
            // with null data it stays enabled.
            clubChallengePokeButton.SetSoftEnabled(!(lockedRoutes != null && lockedRoutes.IsPoked));

            var showRoutes = lockedRoutes != null && lockedRoutes.HasRoutes;
            // The poke appears only for users in the challenge who have picked no routes while not
            // all routes are locked, and never on one's own profile.
            var showPoke = lockedRoutes != null
                           && lockedRoutes.IsInChallenge
                           && !lockedRoutes.HasRoutes
                           && !lockedRoutes.AllRoutesLocked
                           && (Address as UserDetailScreenAddress)?.UserId != currentUserId;

            // The section is visible when either part applies; the route list and the poke row are
            // toggled separately inside it.
            clubChallengeRoutes.SetDisplay(showRoutes | showPoke);
            clubChallengeRoutesList.SetDisplay(showRoutes);
            clubChallengePoke.SetDisplay(showPoke);

            // With nothing to show, the method returns before touching lockedRoutes, which may be
            // null here, as in the call from SetData.
            if (!showRoutes && !showPoke)
            {
                ReScan();
                return;
            }

            // Shows the picked count against the per-user maximum, for example 2 routes with a
            // maximum of 3. When only the poke row is shown, the count is the list's size, which
            // may be zero.
            clubChallengeRoutesCount.text = I18n.Get("ClubChallengeLockedCountLabel", (long)lockedRoutes.Routes.Count, lockedRoutes.MaxLockedPerUser);
            clubChallengePokeLabel.text = I18n.Get("ClubChallengeUserHasntPickedRoutesLabel", user.UserName);

            foreach (var lockedRoute in lockedRoutes.Routes)
            {
                // Routes locked by the signed-in user are shown read-only as their own; all others
                // are shown read-only as locked by someone else.
                var mode = lockedRoute.LockedByUserId == currentUserId
                    ? ClubChallengeRouteTile.Mode.ReadOnlyOwn
                    : ClubChallengeRouteTile.Mode.ReadOnlyOther;
                var tile = new ClubChallengeRouteTile(clubChallengeRouteAsset.CloneTree(), clubChallengeManager, currentUserId, null, mode);
                tile.Set(lockedRoute, clubChallengeManager, () => AddressRedirectionDeeplinkResolver.GoToRouteDetail(lockedRoute.RouteId).AsyncCall());
                tile.SetGridMargins();
                // Each tile spans the full list width with no right margin and is made focusable
                // so it can be reached by navigation.
                tile.Root.style.width = new Length(100f, LengthUnit.Percent);
                tile.Root.style.marginRight = 0f;
                tile.Root.focusable = true;
                clubChallengeRoutesList.Add(tile.Root);
            }

            // ReScan runs on both exit paths after the element tree changes.
            ReScan();
        }

        /// <summary>
        /// Handle poke async.
        /// </summary>
        private async Task PokeUser()
        {
            // Needs a loaded user and a challenge id from the last locked routes result; otherwise
            // the click does nothing.
            if (user == null || string.IsNullOrEmpty(clubChallengeId))
            {
                return;
            }

            // Uses the current reload's token, so a Reload during the request makes its result be
            // ignored.
            var ct = cts.Token;
            // The button stays disabled while the request runs. Afterwards it is re-enabled only
            // if the poke returned false. Only cancellation is caught here.
            clubChallengePokeButton.SetSoftEnabled(false);
            try
            {
                var poked = await controller.PokeUserAsync(clubChallengeId, user.FirebaseUid, ct);
                if (this == null)
                {
                    return;
                }

                ct.ThrowIfCancellationRequested();
                clubChallengePokeButton.SetSoftEnabled(!poked);
            }
            catch (OperationCanceledException)
            {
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

        void IHandle<FriendStatusUpdateUIMessage>.Handle(FriendStatusUpdateUIMessage message)
        {
            // Reloads only when the message concerns the user being displayed; the load uses
            // reload=false, so a failure closes the screen.
            var userId = (Address as UserDetailScreenAddress)?.UserId;
            if (userId != null && message.CallerFirebaseUID == userId)
            {
                Reload(userId, false);
            }
        }

        void IAddressableScreen.RequestContainerUpdate()
        {
            // Container updates reload the same user with reload=true, so a failure leaves the
            // screen open with its current data.
            Reload((Address as UserDetailScreenAddress)?.UserId, true);
        }
    }
}
