/*
 * Opens the user menu's trophies screen and, through its status bar, the calendar and notification
 * screens, each from its shipped UXML, and checks what each lists. The constructor registers what
 * the screens ask the rig for: a route manager with one climb trophy, a user container whose
 * calendar manager has one ride planned tomorrow, and a notification manager with one friend
 * request whose seen ids land in seen. Each test starts on the trophies screen. Click and Until
 * come from SettingsTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Route;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.RouteSegments;
using Sydenor.Backend;
using Sydenor.Backend.Career;
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.Notification;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Social;
using Sydenor.Backend.TrainingCalendar;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Calendar;
using Sydenor.UI.UIToolkit.Notifications;
using Sydenor.UI.UIToolkit.UserMenu;
using Sydenor.UI.UIToolkit.UserProfile;
using UnityEngine.UIElements;
using Xunit;
using static Sydenor.Tests.SydenorUI.Menu.SettingsTests;
using Notification = Sydenor.Backend.Notification.Model.Notification;

namespace Sydenor.Tests.SydenorUI.Menu
{
    /// <summary>
    /// The trophies from the user menu, and the calendar and the notification centre from the
    /// status bar, from their shipped views, listing what the app's managers load.
    /// </summary>
    [Collection("EngineLoop")]
    public class ListsTests : IDisposable
    {
        /// <summary>
        /// The four screens the tests walk through, each with its UXML read from disk by
        /// SettingsTests.View.
        /// </summary>
        private readonly UIRig rig = new UIRig(View(typeof(UserMenuScreen)), View(typeof(TrophiesScreen)), View(typeof(CalendarScreen)), View(typeof(NotificationScreen)));
        /// <summary>
        /// Ids passed to SetNotificationsAsSeenAsync, in call order; the notification test expects
        /// exactly one.
        /// </summary>
        private readonly List<string> seen = new List<string>();

        public ListsTests()
        {
            var trophy = new RouteSegmentTrophyContractData
            {
                Title = "1st place", RouteName = "Harbour Loop", TimeSeconds = 95, RewardedAt = DateTime.Today,
                LeaderboardUrl = "https://leaderboards.example/s1", RideAgainActionUrl = "com.sydenor://route/7",
                SegmentInfo = new RouteSegmentInfoContractData { Id = "s1", Name = "Lighthouse climb", Type = RouteSegmentType.Climb, ClimbCategory = "4" },
            };
            // TrophiesScreen asks the route manager for trophies; the single one here is a climb,
            // which the test sees as the type-climb class.
            rig.Services[typeof(IRouteManager)] = Fake.Of<IRouteManager>(
                ("GetRouteSegmentTrophiesAsync", _ => Task.FromResult(new List<RouteSegmentTrophy> { new RouteSegmentTrophy(trophy) })));

            var route = new RouteTileViewModelContractData
            {
                RouteId = 7, Name = "Harbour Loop", DistanceMeters = 12500, AscendedMeters = 140, EstimatedTime = TimeSpan.FromMinutes(30),
            };
            var calendar = Fake.Of<IBffTrainingCalendarClient>(("GetUpcomingCalendarEntries", _ => Task.FromResult(new List<UserCalendarDayContractData>
            {
                new UserCalendarDayContractData { Date = DateTime.Today.AddDays(1), PlannedEntries = { new ContentContractData { Data = route } } },
            })));
            // The calendar screen reaches its manager through the user container's Get, so a real
            // TrainingCalendarManager wraps a calendar client whose one day, tomorrow, holds the
            // route tile.
            rig.Services[typeof(IUserContainer)] = Fake.Of<IUserContainer>(("Get", _ => new TrainingCalendarManager(calendar)));

            var friendRequest = new NotificationContractData
            {
                Id = "n1",
                Content = new NotificationContentContractData
                {
                    NotificationCenter = new NotificationCenterContentContractData
                    {
                        Message = "ben sent you a friend request",
                        Actions = new List<NotificationActionContractData> { new NotificationActionContractData { Text = "Accept" } },
                    },
                },
            };
            rig.Services[typeof(INotificationManager)] = Fake.Of<INotificationManager>(
                ("GetNotificationCenterAsync", _ => Task.FromResult(new List<Notification> { new Notification(friendRequest) })),
                ("SetNotificationsAsSeenAsync", a =>
                {
                    // The first argument is the array of ids being marked, copied into seen for
                    // the closing assertion.
                    seen.AddRange((string[])a[0]);
                    return Task.CompletedTask;
                }));

            // The status bar's data, as the UI controller keeps it.
            var profiles = Fake.Of<IUserProfileManager>(("GetUser", _ => rig.User));
            // The status bar needs CareerManager and SocialManager; SocialManager gets profiles
            // answering with the rig's user.
            var career = new CareerManager("fb-1", null, null);
            rig.Services[typeof(CareerManager)] = career;
            rig.Services[typeof(SocialManager)] = new SocialManager(Fake.Of<IBffSocialClient>(), profiles, career, rig.Messenger, null);
            // StatusBarDataContext is set through reflection, so the setter's access level does
            // not matter.
            typeof(UIController).GetProperty(nameof(UIController.StatusBarDataContext)).SetValue(rig.Controller, new StatusBarContext());
        }

        public void Dispose() => rig.Dispose();

        /// <summary>
        /// Pushes the user menu, lets three frames lay it out, clicks Trophies and waits until the
        /// first trophy element is built, since the list loads asynchronously.
        /// </summary>
        private TrophiesScreen OpenTrophies()
        {
            var menu = Screens.Create<UserMenuScreen>();
            Screens.Push(menu);
            UIRig.Frames(3);
            Click(menu.RootVisualElement.Q<Button>("Trophies"));
            var trophies = Assert.IsType<TrophiesScreen>(rig.Stack.TopScreen);
            Until(() => trophies.RootVisualElement.Q("TrophyBackground") != null);
            return trophies;
        }

        [Fact]
        public void TheTrophiesFromTheMenuListTheUsersTrophies()
        {
            var trophy = OpenTrophies().RootVisualElement.Q("TrophyBackground");

            Assert.True(trophy.ClassListContains("type-climb"));
            // The place title is shown in upper case, so 1st place reads back as 1ST PLACE.
            Assert.Equal(("1ST PLACE", "Lighthouse climb", "Harbour Loop"),
                (trophy.Q<Label>("Place").text, trophy.Q<Label>("Name").text, trophy.Q<Label>("RouteName").text));
            // TimeSeconds 95 is 1 minute 35 seconds, shown as hours, minutes and seconds:
            // 00:01:35.
            Assert.Equal("00:01:35", trophy.Q<Label>("Time").text);
        }

        [Fact]
        public void TheStatusBarsCalendarListsTheUpcomingDaysWithTheirPlannedRides()
        {
            // The status bar belongs to the trophies screen's view; its calendar background acts
            // as the button.
            Click(OpenTrophies().RootVisualElement.Q("StatusBar").Q("CalendarBackground"));
            var calendar = Assert.IsType<CalendarScreen>(rig.Stack.TopScreen);
            Until(() => calendar.RootVisualElement.Q("ItemBackground") != null);

            var day = calendar.RootVisualElement.Q("DayList").Children().Single();
            Assert.Equal(DateTime.Today.AddDays(1).Day.ToString(), day.Q<Label>("DayNumber").text);
            Assert.Equal(DisplayStyle.None, day.Q("TodayTag").resolvedStyle.display);
            var ride = day.Q("ItemBackground");
            Assert.True(ride.ClassListContains("calendar-item--ride"));
            Assert.Equal("Harbour Loop", ride.Q<Label>("Title").text);
            // 12500 m shows as 12.50 km, the ascent as 140 m, and 30 minutes as 00:30:00, with a
            // no-break space between number and unit.
            Assert.Equal(new[] { "12.50\u00A0km", "140\u00A0m", "00:30:00" }, ride.Q("Info").Query<Label>("Value").ToList().Select(l => l.text));
        }

        [Fact]
        public void TheStatusBarsNotificationsListTheNotificationsAndMarkTheSeenOnesOnClosing()
        {
            Click(OpenTrophies().RootVisualElement.Q("StatusBar").Q("NotificationsBackground"));
            var notifications = Assert.IsType<NotificationScreen>(rig.Stack.TopScreen);
            Until(() => notifications.RootVisualElement.Q("ItemList").childCount == 1);

            var item = notifications.RootVisualElement.Q("ItemList")[0];
            Assert.Equal("ben sent you a friend request", item.Q<Label>("Title").text);
            Assert.Equal(new[] { "ACCEPT" }, item.Q("ActionLine").Query<Button>().ToList().Select(b => b.text));
            // An item counts as seen once it has been on screen for a moment (the item checks every 200 ms).
            var shown = DateTime.UtcNow;
            // Waiting 400 ms, twice the item's check interval, lets at least one check see the
            // item on screen.
            Until(() => DateTime.UtcNow - shown > TimeSpan.FromMilliseconds(400));

            // Closing the screen is what sends the seen ids, so seen holds n1 only after this
            // click.
            Click(notifications.RootVisualElement.Q<Button>("CloseButton"));
            Assert.Equal(new[] { "n1" }, seen);
        }
    }
}
