/*
 * Opens the ride settings for a route, goes to pace partner management, adds a partner and raises
 * its power, checking that the rows and the stored pace partners agree. A real UserSettingsManager
 * over a UserDao holds the remote settings that both the screens and the assertions read, and the
 * partner and challenge managers are built over the profile manager registered in the rig. A
 * second test calls PacePartnerManager directly with the stored list set to null.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Content.Response.Route;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.DataStore;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.LongTermChallenge;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Training.Riders.VirtualPartner;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.UI.Training.PacePartnerRiders;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.RideSettings;
using Sydenor.UI.UIToolkit.RideSettings.PacePartners;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.RideSettings
{
    /// <summary>
    /// A route's ride settings from their shipped views, opened as the route's detail page opens
    /// them, with the user's settings kept by the app's settings manager.
    /// </summary>
    [Collection("EngineLoop")]
    public class RidePartnersTests : IDisposable
    {
        /// <summary>
        /// The three screens the flow passes through, each with its shipped UXML.
        /// </summary>
        private readonly UIRig rig = new UIRig(View(typeof(RideSettingsScreen)), View(typeof(RidePartnerManagementScreen)),
            View(typeof(EditPacePartnerScreen)));

        public void Dispose() => rig.Dispose();

        private static (Type, string) View(Type screen) =>
            (screen, File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", screen.Name + ".uxml")));

        private static void Click(Button button)
        {
            using (var submit = NavigationSubmitEvent.GetPooled())
                button.SendEvent(submit);
            UIRig.Frames(3);
        }

        /// <summary>
        /// The root of whatever screen is on top, so each step queries the screen the last click
        /// opened.
        /// </summary>
        private static VisualElement Top => ((UitkScreen)Screens.TopScreen).RootVisualElement;

        [Fact]
        public void APacePartnerAddedInTheRideSettingsRidesAtThePowerItIsGiven()
        {
            // The partner's starting power follows from FTP, and the one power zone has an
            // infinite AbsMax so no wattage lies above its top.
            rig.User.Ftp = 240;
            var zones = new BffUserZonesContainer();
            zones.AddZone(new BffUserZoneItemsContainer
            {
                Type = ZoneType.Power,
                Items = new IUserZoneItem[] { new BffUserZoneItem { Name = "Endurance", Color = "#00ff00", AbsMax = double.PositiveInfinity } },
            });
            var settings = new UserSettingsManager(rig.User, new UserDao("1"), Fake.Of<IDataStoreManager>());
            rig.Services[typeof(IUserSettingsManager)] = settings;
            rig.Services[typeof(IUserProfileManager)] = Fake.Of<IUserProfileManager>(("GetUser", _ => rig.User),
                ("GetUserAsync", _ => Task.FromResult<IUserProfile>(rig.User)), ("GetUserZones", _ => zones));
            // The partner manager reads the user through the same profile manager registered just
            // above.
            rig.Services[typeof(IVirtualPartnerManager)] = new VirtualPartnerManager(rig.Services[typeof(IUserProfileManager)] as IUserProfileManager,
                Fake.Of<IBffRoutesClient>(), Fake.Of<IBffActivityClient>());
            var now = Fake.Of<ICurrentDateTimeProvider>();
            rig.Services[typeof(LongTermChallengeManager)] = new LongTermChallengeManager(Fake.Of<IBffLongTermChallengeClient>(), rig.Messenger, now,
                new BasicSydenorCacheBuilderFactory(new CancellationManager(new CancellationSourceProvider()), now, new DummyMetricManager()),
                Fake.Of<IFeatureFlagManager>());

            var rideSettings = Screens.Create<RideSettingsScreen>();
            // The route's buttons model is set before pushing so the screen opens for route 7,
            // flagged as both AR and video.
            rideSettings.Set(new RouteButtonsViewModel(new RouteButtonsViewModelContractData { Id = 7, IsArRoute = true, IsVideoRoute = true }));
            Screens.Push(rideSettings);
            UIRig.Frames(3);
            Click(Top.Q("PacePartners").Q<Button>("ManageButton"));
            Click(Top.Q("PacingSection").Q<Button>("AddButton"));

            // The partner rides at the power the rider's FTP suggests, in W/kg.
            var row = Top.Q("PacingSection").Q("List").Children().Single();
            var name = row.Q<Label>("NameLabel").text;
            // The stored pair is the new partner's id and its power in W/kg, which the row's Power
            // value must show formatted the same way.
            var (id, wkg) = settings.GetRemoteSettings().PacePartners.Single();
            Assert.Equal(Units.FormatWkg(wkg), row.Q("Power").Q<Label>("Value").text);

            Click(row.Q<Button>("EditButton"));
            Assert.Equal(name, Top.Q("ProfileBox").Q<Label>("Name").text);
            // Two PlusButton clicks add 0.2 W/kg, as the assertion below expects, and
            // ConfirmButton stores the result.
            Click(Top.Q<Button>("PlusButton"));
            Click(Top.Q<Button>("PlusButton"));
            Click(Top.Q<Button>("ConfirmButton"));

            // The stored power is rounded to one decimal, e.g. 2.9 + 0.2 is kept as 3.1 rather
            // than 3.1000001; the id stays the same, so the partner was edited, not replaced.
            Assert.Equal((id, (float)Math.Round(wkg + 0.2, 1)), settings.GetRemoteSettings().PacePartners.Single());
            row = Top.Q("PacingSection").Q("List").Children().Single();
            Assert.Equal(Units.FormatWkg(wkg + 0.2f), row.Q("Power").Q<Label>("Value").text);
        }

        // A rider whose stored list of pace partners is null (not yet written) still gets the partner added.
        [Fact]
        public void APacePartnerIsAddedWhenNoneAreStoredYet()
        {
            var settings = new UserSettingsManager(rig.User, new UserDao("1"), Fake.Of<IDataStoreManager>());
            rig.Services[typeof(IUserSettingsManager)] = settings;
            rig.Services[typeof(IUserProfileManager)] = Fake.Of<IUserProfileManager>(("GetUserAsync", _ => Task.FromResult<IUserProfile>(rig.User)));
            // SaveRemoteSettings applies the change to the stored settings, leaving PacePartners
            // null.
            settings.SaveRemoteSettings(s => { s.PacePartners = null; });

            // Adding starts a new list when the stored one is null.
            new PacePartnerManager(7, false).AddPacePartner();

            // The first partner added to an empty list gets id 0.
            Assert.Equal(0, settings.GetRemoteSettings().PacePartners.Single().Id);
        }
    }
}
