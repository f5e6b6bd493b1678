/*
 * Opens the climb widget's customization screen from its shipped view and checks the lap button
 * setting. Real user settings and customization managers are placed in the rig's services for the
 * screen to resolve. The test waits for the preview climb to lay out, turns the lap toggle on, and
 * submits Done. It then checks that only the route variant of the ride screen keeps the lap button
 * visible.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using Sydenor.Backend.DataStore;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Training.Climb.Customization;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Training
{
    /// <summary>
    /// The climb widget's customization from its shipped view, opened as the widget's edit button
    /// opens it, with the ride screen's customization kept in the user's settings.
    /// </summary>
    [Collection("EngineLoop")]
    public class WidgetCustomizationTests : IDisposable
    {
        private readonly UIRig rig = new UIRig((typeof(ClimbWidgetCustomizationScreen),
            File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(ClimbWidgetCustomizationScreen) + ".uxml"))));

        public void Dispose() => rig.Dispose();

        [Fact]
        public void TheLapButtonTurnedOnInTheClimbWidgetsCustomizationIsKeptForTheRideScreen()
        {
            var settings = new UserSettingsManager(rig.User, new UserDao("1"), Fake.Of<IDataStoreManager>());
            var customization = new RideScreenCustomizationManager(settings);
            // The screen resolves these exact instances through IoC, so the customization read
            // back below is the one the screen wrote.
            rig.Services[typeof(IUserSettingsManager)] = settings;
            rig.Services[typeof(IRideScreenCustomizationManager)] = customization;
            bool changed = false;

            var screen = UitkScreensManager.Instance.InstantiateScreen<ClimbWidgetCustomizationScreen>();
            // The callback only flips a flag, which shows whether the screen reported a change.
            screen.Init(RideScreenVariant.Route, () => changed = true);
            Screens.Push(screen);
            UIRig.Frames(3);
            var root = screen.RootVisualElement;
            var lapToggle = root.Q("OptionsBox").Q("Lap").Q<Toggle>("Toggle");
            Assert.False(lapToggle.value);
            Assert.True(root.Q("LapButtonWidget").ClassListContains("disabled"));
            // The preview shows the sample route's climb once it is laid out.
            var elevation = root.Q("ClimbWidget").Q<Label>("ElevationValue");
            // Polls in 10 ms steps, for up to 2 s, until the elevation label leaves its "+0.0"
            // placeholder.
            for (var clock = Stopwatch.StartNew(); elevation.text == "+0.0" && clock.ElapsedMilliseconds < 2000;)
            {
                Thread.Sleep(10);
                UIRig.Frames();
            }
            Assert.NotEqual("+0.0", elevation.text);

            // Setting the toggle's value alone must drop the "disabled" class before any submit.
            lapToggle.value = true;
            Assert.False(root.Q("LapButtonWidget").ClassListContains("disabled"));
            using (var submit = NavigationSubmitEvent.GetPooled())
                root.Q<Button>("DoneButton").SendEvent(submit);

            // The Route variant keeps the lap button, while the Workout variant stays off, so the
            // change is stored per variant.
            Assert.True(changed);
            Assert.True(customization.GetClimbWidget(RideScreenVariant.Route).LapButtonVisibility);
            Assert.False(customization.GetClimbWidget(RideScreenVariant.Workout).LapButtonVisibility);
        }
    }
}
