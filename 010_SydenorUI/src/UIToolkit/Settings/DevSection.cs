/*
 * Shows the developer settings section. Its constructor looks up ten general controls and nine
 * performance and test-rider buttons by name under the section root, and sets DropdownOptionHeight
 * to 50. Init fills each control from the controller's local or remote user settings and registers
 * callbacks that write edits back to the controller. Each button opens a dropdown through the
 * inherited ShowDropdown, passing the controller's item list, the index of the current value and a
 * callback that hands the chosen index to the matching controller Update method. Debug view,
 * overtaking distance, performance and test-rider controls are wired only when
 * ShowAdvancedDevOptions is true; otherwise the TestRiderOptions element is hidden.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.Backend.User.Settings;
using PeldaRia.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Settings
{
    public class DevSection : SettingsSection
    {
        private readonly Button videoFpsButton;
        private readonly Button maxVideoGenerationButton;
        private readonly Toggle exhibitionModeToggle;
        private readonly Toggle unrestrictedTeleportToggle;
        private readonly Toggle simulatorToggle;
        private readonly IntegerField simulatorPowerField;
        private readonly Toggle constantPowerToggle;
        private readonly Toggle debugViewToggle;
        private readonly Button overtakingDistanceButton;
        private readonly Toggle visibilityTestToggle;

        /// <summary>
        /// These buttons are filled in and given click handlers only in Init's advanced branch.
        /// </summary>
        private readonly Button performanceTestModeButton;
        private readonly Button testRidersCountButton;
        private readonly Button testRiderTypeButton;
        private readonly Button testRidersTypeButton;
        private readonly Button testRiderGenderButton;
        private readonly Button testRidersSpeedSourceButton;
        private readonly Button testRidersPowerButton;
        private readonly Button testRidersSpeedButton;
        private readonly Button testRidersCadenceButton;

        public DevSection(VisualElement root) : base(root)
        {
            videoFpsButton = root.AssertQ<Button>("VideoFpsButton");
            maxVideoGenerationButton = root.AssertQ<Button>("MaxVideoGenerationButton");
            exhibitionModeToggle = root.AssertQ<Toggle>("ExhibitionModeToggle");
            unrestrictedTeleportToggle = root.AssertQ<Toggle>("UnrestrictedTeleportToggle");
            simulatorToggle = root.AssertQ<Toggle>("UseSimulatorToggle");
            simulatorPowerField = root.AssertQ<IntegerField>("SimulatorInputField");
            constantPowerToggle = root.AssertQ<Toggle>("ConstantPowerToggle");
            debugViewToggle = root.AssertQ<Toggle>("DebugInfoToggle");
            overtakingDistanceButton = root.AssertQ<Button>("OvertakingDistanceButton");
            visibilityTestToggle = root.AssertQ<Toggle>("VisibilityTestToggle");

            performanceTestModeButton = root.AssertQ<Button>("PerformanceTestModeButton");
            testRidersCountButton = root.AssertQ<Button>("TestRidersCountButton");
            testRiderTypeButton = root.AssertQ<Button>("TestRiderTypeButton");
            testRidersTypeButton = root.AssertQ<Button>("TestRidersTypeButton");
            testRiderGenderButton = root.AssertQ<Button>("TestRiderGenderButton");
            testRidersSpeedSourceButton = root.AssertQ<Button>("TestRidersSpeedSourceButton");
            testRidersPowerButton = root.AssertQ<Button>("TestRidersPowerButton");
            testRidersSpeedButton = root.AssertQ<Button>("TestRidersSpeedButton");
            testRidersCadenceButton = root.AssertQ<Button>("TestRidersCadenceButton");

            // This is a base-class value, applied to the dropdowns this section opens.
            DropdownOptionHeight = 50;
        }

        public override void Init(SettingsController controller)
        {
            // The dropdown methods further down use the inherited controller member, not this
            // parameter.
            base.Init(controller);

            // The stored enum is cast to int and used as an index into the item list, so the enum
            // order must match the list order. For example, a preference with value 2 shows the
            // third item, upper-cased.
            videoFpsButton.text = controller.GetVideoFpsItems()[(int)controller.UserSettingsDataLocal.VideoFpsPreference].ToUpper();
            videoFpsButton.Clicked(() => OpenVideoFpsDropdown(videoFpsButton));

            // MaxVideoGeneration is already an index into its item list and is used as is.
            maxVideoGenerationButton.text = controller.GetMaxVideoGenerationItems()[controller.UserSettingsDataLocal.MaxVideoGeneration].ToUpper();
            maxVideoGenerationButton.Clicked(() => OpenMaxVideoGenerationDropdown(maxVideoGenerationButton));

            // The value is set before the callback is registered, so the change events from
            // filling the toggle do not reach the controller setter. The same order is kept for
            // each toggle and field below.
            exhibitionModeToggle.value = controller.ExhibitionModeEnabled;
            exhibitionModeToggle.RegisterValueChangedCallback(evt =>
            {
                controller.ExhibitionModeEnabled = evt.newValue;
            });

            unrestrictedTeleportToggle.value = controller.UnrestrictedTeleportEnabled;
            unrestrictedTeleportToggle.RegisterValueChangedCallback(evt =>
            {
                controller.UnrestrictedTeleportEnabled = evt.newValue;
            });

            simulatorToggle.value = controller.SimulatorEnabled;
            simulatorToggle.RegisterValueChangedCallback(evt =>
            {
                controller.SimulatorEnabled = evt.newValue;
            });

            // Any integer typed into the field is passed to SimulatorPower without a range check
            // here.
            simulatorPowerField.value = controller.SimulatorPower;
            simulatorPowerField.RegisterValueChangedCallback(evt =>
            {
                controller.SimulatorPower = evt.newValue;
            });

            constantPowerToggle.value = controller.SimulatorConstantPower;
            constantPowerToggle.RegisterValueChangedCallback(evt =>
            {
                controller.SimulatorConstantPower = evt.newValue;
            });

            // All of the remaining wiring depends on this flag. Without it, those controls keep
            // whatever text and state the layout gave them, and the test-rider group is hidden.
            if (controller.ShowAdvancedDevOptions)
            {
                debugViewToggle.value = controller.UserSettingsDataLocal.ShowDebugViews;
                debugViewToggle.RegisterValueChangedCallback(evt =>
                {
                    controller.SetShowDebugViews(evt.newValue);
                });

                // The remote distance is shown with a metre suffix, so a distance of 30 reads "30
                // m".
                overtakingDistanceButton.text = $"{controller.UserSettingsDataRemote.OvertakingDistance} m";
                overtakingDistanceButton.Clicked(() => OpenOvertakingDistanceDropdown(overtakingDistanceButton));

                // Enum-valued settings show their enum name in upper case, not an item from the
                // controller's dropdown list.
                performanceTestModeButton.text = controller.UserSettingsDataLocal.PerformanceTestMode.ToString().ToUpper();
                performanceTestModeButton.Clicked(() => OpenPerformanceTestModeDropdown(performanceTestModeButton));

                // Count, power, speed and cadence show the raw stored number. Their dropdowns find
                // the current index through controller lookup methods, because the stored value is
                // not itself an index.
                testRidersCountButton.text = controller.UserSettingsDataLocal.TestRiderCount.ToString();
                testRidersCountButton.Clicked(() => OpenTestRidersCountDropdown(testRidersCountButton));

                testRiderTypeButton.text = controller.UserSettingsDataLocal.TestRiderMode.ToString().ToUpper();
                testRiderTypeButton.Clicked(() => OpenTestRiderModeDropdown(testRiderTypeButton));

                testRidersTypeButton.text = controller.UserSettingsDataLocal.TestRidersMode.ToString().ToUpper();
                testRidersTypeButton.Clicked(() => OpenTestRidersModeDropdown(testRidersTypeButton));

                testRiderGenderButton.text = controller.UserSettingsDataLocal.TestRiderGender.ToString().ToUpper();
                testRiderGenderButton.Clicked(() => OpenTestRiderGenderDropdown(testRiderGenderButton));

                testRidersSpeedSourceButton.text = controller.UserSettingsDataLocal.TestRiderSpeedSource.ToString().ToUpper();
                testRidersSpeedSourceButton.Clicked(() => OpenTestRidersSpeedSourceDropdown(testRidersSpeedSourceButton));

                testRidersPowerButton.text = controller.UserSettingsDataLocal.TestRiderPower.ToString();
                testRidersPowerButton.Clicked(() => OpenTestRidersPowerDropdown(testRidersPowerButton));

                testRidersSpeedButton.text = controller.UserSettingsDataLocal.TestRiderSpeed.ToString();
                testRidersSpeedButton.Clicked(() => OpenTestRidersSpeedDropdown(testRidersSpeedButton));

                testRidersCadenceButton.text = controller.UserSettingsDataLocal.TestRiderCadence.ToString();
                testRidersCadenceButton.Clicked(() => OpenTestRidersCadenceDropdown(testRidersCadenceButton));

                // The visibility test toggle is hidden in this branch and is never given a value
                // or callback anywhere in this class.
                visibilityTestToggle.SetDisplay(false);
            }
            else
            {
                // Hide the Test Rider options if not allowed
                Root.AssertQ("TestRiderOptions").SetDisplay(false);
            }
        }

        /// <summary>
        /// The selected index comes from the same enum cast used for the button text in Init. The
        /// callback receives the chosen position in the item list.
        /// </summary>
        private void OpenVideoFpsDropdown(Button button)
        {
            ShowDropdown(button, controller.GetVideoFpsItems(), (int)controller.UserSettingsDataLocal.VideoFpsPreference, (i) =>
            {
                controller.UpdateVideoFps(i);
            });
        }

        /// <summary>
        /// The current setting is passed straight through as the selected index, just as in Init.
        /// </summary>
        private void OpenMaxVideoGenerationDropdown(Button button)
        {
            ShowDropdown(button, controller.GetMaxVideoGenerationItems(), controller.UserSettingsDataLocal.MaxVideoGeneration, (i) =>
            {
                controller.UpdateMaxVideoGeneration(i);
            });
        }

        private void OpenOvertakingDistanceDropdown(Button button)
        {
            // Overtaking distance is stored as a distance, not a position. It is turned into an
            // index by finding it in the static UserSettingsDataRemote.OvertakingDistances list,
            // and the controller receives the chosen index.
            ShowDropdown(button, controller.GetOvertakingDistanceItems(), UserSettingsDataRemote.OvertakingDistances.IndexOf(controller.UserSettingsDataRemote.OvertakingDistance), (i) =>
            {
                controller.UpdateOvertakingDistance(i);
            });
        }

        private void OpenPerformanceTestModeDropdown(Button button)
        {
            // The performance test mode enum value serves as the selected index, so its order must
            // match GetPerformanceTestModeItems.
            ShowDropdown(button, controller.GetPerformanceTestModeItems(), (int)controller.UserSettingsDataLocal.PerformanceTestMode, (i) =>
            {
                controller.UpdatePerformanceTestMode(i);
            });
        }

        private void OpenTestRidersCountDropdown(Button button)
        {
            // GetTestRiderCountIndex maps the stored count to its position in the count items. The
            // callback passes the chosen position, not a count, to UpdateTestRiderCount.
            ShowDropdown(button, controller.GetTestRiderCountItems(), controller.GetTestRiderCountIndex(controller.UserSettingsDataLocal.TestRiderCount), (i) =>
            {
                controller.UpdateTestRiderCount(i);
            });
        }

        private void OpenTestRiderModeDropdown(Button button)
        {
            // Single-rider and group modes have separate settings, item lists and update methods,
            // even though both are cast to int the same way.
            ShowDropdown(button, controller.GetTestRiderModeItems(), (int)controller.UserSettingsDataLocal.TestRiderMode, (i) =>
            {
                controller.UpdateTestRiderMode(i);
            });
        }

        private void OpenTestRidersModeDropdown(Button button)
        {
            ShowDropdown(button, controller.GetTestRidersModeItems(), (int)controller.UserSettingsDataLocal.TestRidersMode, (i) =>
            {
                controller.UpdateTestRidersMode(i);
            });
        }

        private void OpenTestRiderGenderDropdown(Button button)
        {
            // The gender enum is cast to an index in the same way, so its order must follow
            // GetTestRiderGenderItems.
            ShowDropdown(button, controller.GetTestRiderGenderItems(), (int)controller.UserSettingsDataLocal.TestRiderGender, (i) =>
            {
                controller.UpdateTestRiderGender(i);
            });
        }

        private void OpenTestRidersSpeedSourceDropdown(Button button)
        {
            // The speed source enum is cast to an index, matching the order of
            // GetTestRiderSpeedSourceItems.
            ShowDropdown(button, controller.GetTestRiderSpeedSourceItems(), (int)controller.UserSettingsDataLocal.TestRiderSpeedSource, (i) =>
            {
                controller.UpdateTestRiderSpeedSource(i);
            });
        }

        private void OpenTestRidersPowerDropdown(Button button)
        {
            // Power, speed and cadence below all follow the count pattern: a controller lookup
            // turns the stored value into an index, and the callback returns an index.
            ShowDropdown(button, controller.GetTestRiderPowerItems(), controller.GetTestRiderPowerIndex(controller.UserSettingsDataLocal.TestRiderPower), (i) =>
            {
                controller.UpdateTestRiderPower(i);
            });
        }

        private void OpenTestRidersSpeedDropdown(Button button)
        {
            ShowDropdown(button, controller.GetTestRiderSpeedItems(), controller.GetTestRiderSpeedIndex(controller.UserSettingsDataLocal.TestRiderSpeed), (i) =>
            {
                controller.UpdateTestRiderSpeed(i);
            });
        }

        private void OpenTestRidersCadenceDropdown(Button button)
        {
            ShowDropdown(button, controller.GetTestRiderCadenceItems(), controller.GetTestRiderCadenceIndex(controller.UserSettingsDataLocal.TestRiderCadence), (i) =>
            {
                controller.UpdateTestRiderCadence(i);
            });
        }
    }
}
