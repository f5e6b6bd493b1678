/*
 * Shows the remote-control mapping settings: sixteen buttons, one per action, each showing the
 * icon or text of the selected device's binding, plus a device picker and a reset button.
 * SetItemValues is the refresh path. Init calls it once, and it is added to the InputController's
 * UpdateConfig while the section is attached to a panel. Its first successful run also registers
 * each button's click handler, which opens ControlsPressKeyDialog for that action and passes
 * SetItemValues back as the completion callback. Device availability soft-enables or soft-disables
 * the picker and all mapping buttons together, and loaded icons are cached by name across
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Settings;
using Sydenor.UI.Input;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Settings
{
    public class ControlsSection : SettingsSection
    {
        private readonly Button navigationRightButton;
        private readonly Button navigationLeftButton;
        private readonly Button navigationUpButton;
        private readonly Button navigationDownButton;
        private readonly Button selectActionButton;
        private readonly Button backCancelButton;
        private readonly Button virtualShiftingGearUpButton;
        private readonly Button virtualShiftingGearDownButton;
        private readonly Button kudosButton;
        private readonly Button snapshotButton;
        private readonly Button pauseResumeButton;
        private readonly Button hideInterfaceButton;
        private readonly Button skipWorkoutSegmentButton;
        private readonly Button ergModeOnOffButton;
        private readonly Button createLapButton;
        private readonly Button chatToggleButton;
        private readonly Button devicesListButton;
        /// <summary>
        /// Button text from the layout, captured before any refresh overwrites it; shown whenever
        /// no device is selected.
        /// </summary>
        private readonly string devicesListDefaultText;
        private readonly Button resetDefaultControlsButton;
        /// <summary>
        /// The sixteen action buttons, used only to toggle their enabled state together; the picker
        /// is handled separately and the reset button is never toggled.
        /// </summary>
        private readonly Button[] mappingButtons;

        /// <summary>
        /// Stops SetItemValues from being added to UpdateConfig twice when attach events repeat,
        /// and from being removed when it was never added.
        /// </summary>
        private bool updateConfigSubscribed;
        /// <summary>
        /// Set after the first full SetItemValues pass, so later refreshes update button content
        /// without stacking more click handlers.
        /// </summary>
        private bool clickHandlersRegistered;
        /// <summary>
        /// Null until the first refresh, so the first UpdateDevicesState call always applies the
        /// enabled state; later calls skip the work when availability is unchanged.
        /// </summary>
        private bool? lastHasDevices;

        public ControlsSection(VisualElement root) : base(root)
        {
            navigationRightButton = root.AssertQ<Button>("NavigationRightButton");
            navigationLeftButton = root.AssertQ<Button>("NavigationLeftButton");
            navigationUpButton = root.AssertQ<Button>("NavigationUpButton");
            navigationDownButton = root.AssertQ<Button>("NavigationDownButton");
            selectActionButton = root.AssertQ<Button>("SelectActionButton");
            backCancelButton = root.AssertQ<Button>("BackCancelButton");
            virtualShiftingGearUpButton = root.AssertQ<Button>("VirtualShiftingGearUpButton");
            virtualShiftingGearDownButton = root.AssertQ<Button>("VirtualShiftingGearDownButton");
            kudosButton = root.AssertQ<Button>("KudosButton");
            snapshotButton = root.AssertQ<Button>("SnapshotButton");
            pauseResumeButton = root.AssertQ<Button>("PauseResumeButton");
            hideInterfaceButton = root.AssertQ<Button>("HideInterfaceButton");
            skipWorkoutSegmentButton = root.AssertQ<Button>("SkipWorkoutSegmentButton");
            ergModeOnOffButton = root.AssertQ<Button>("ErgModeOnOffButton");
            createLapButton = root.AssertQ<Button>("CreateLapButton");
            chatToggleButton = root.AssertQ<Button>("ChatToggleButton");
            devicesListButton = root.AssertQ<Button>("DevicesList");
            devicesListDefaultText = devicesListButton.text;
            resetDefaultControlsButton = root.AssertQ<Button>("ResetDefaultControlsButton");
            // Resets through the controller only; the buttons repaint if the controller raises
            // UpdateConfig while the section is attached.
            resetDefaultControlsButton.Clicked(() => InputController.Instance.ResetToDefaultBindings());

            mappingButtons = new[]
            {
                navigationRightButton,
                navigationLeftButton,
                navigationUpButton,
                navigationDownButton,
                selectActionButton,
                backCancelButton,
                virtualShiftingGearUpButton,
                virtualShiftingGearDownButton,
                kudosButton,
                snapshotButton,
                pauseResumeButton,
                hideInterfaceButton,
                skipWorkoutSegmentButton,
                ergModeOnOffButton,
                createLapButton,
                chatToggleButton
            };
        }

        public override void Init(SettingsController controller)
        {
            base.Init(controller);

            // Runs before any click handlers exist, so this first pass both paints the buttons and
            // registers their handlers.
            SetItemValues();

            devicesListButton.Clicked(ShowDevicesDropdown);
        }

        protected override void OnAttach(AttachToPanelEvent a)
        {
            base.OnAttach(a);

            // If the controller does not exist yet, nothing is subscribed and the flag stays
            // false, so a later attach can try again.
            if (!updateConfigSubscribed && InputController.Instance != null)
            {
                var inputController = InputController.Instance;
                inputController.UpdateConfig += SetItemValues;
                updateConfigSubscribed = true;
            }
        }

        protected override void OnDetach(DetachFromPanelEvent a)
        {
            base.OnDetach(a);

            // The flag makes a detach without a matching subscription do nothing.
            if (updateConfigSubscribed && InputController.Instance != null)
            {
                var inputController = InputController.Instance;
                inputController.UpdateConfig -= SetItemValues;
                updateConfigSubscribed = false;
            }
        }

        protected override void InitOnHoverHints()
        {
            OnItemHover(Root.AssertQ("CustomDevice"), SettingsType.CustomDevice);
            OnItemHover(Root.AssertQ("NavigationRight"), SettingsType.NavigationRight);
            OnItemHover(Root.AssertQ("NavigationLeft"), SettingsType.NavigationLeft);
            OnItemHover(Root.AssertQ("NavigationUp"), SettingsType.NavigationUp);
            OnItemHover(Root.AssertQ("NavigationDown"), SettingsType.NavigationDown);
            OnItemHover(Root.AssertQ("SelectAction"), SettingsType.SelectAction);
            OnItemHover(Root.AssertQ("BackCancel"), SettingsType.BackCancel);
            OnItemHover(Root.AssertQ("VirtualShiftingGearUp"), SettingsType.VirtualShiftingGearUp);
            OnItemHover(Root.AssertQ("VirtualShiftingGearDown"),
                SettingsType.VirtualShiftingGearDown);
            OnItemHover(Root.AssertQ("Kudos"), SettingsType.Kudos);
            OnItemHover(Root.AssertQ("Snapshot"), SettingsType.Snapshot);
            OnItemHover(Root.AssertQ("PauseResume"), SettingsType.PauseResume);
            OnItemHover(Root.AssertQ("HideInterface"), SettingsType.HideInterface);
            OnItemHover(Root.AssertQ("SkipWorkoutSegment"), SettingsType.SkipWorkoutSegment);
            OnItemHover(Root.AssertQ("ErgModeOnOff"), SettingsType.ErgModeOnOff);
            OnItemHover(Root.AssertQ("CreateLap"), SettingsType.CreateLap);
            OnItemHover(Root.AssertQ("ChatToggle"), SettingsType.ChatToggle);
            // The reset button gets a hover hint with the Unknown settings type.
            OnItemHover(resetDefaultControlsButton, SettingsType.Unknown);
        }

        public void SetItemValues()
        {
            var inputController = InputController.Instance;
            // Without a controller the whole refresh is skipped, including handler registration,
            // which then happens on the first refresh that finds a controller.
            if (inputController == null)
            {
                return;
            }

            InitBindingButton(inputController, navigationRightButton, RemoteControlUiAction.NavigateRight);
            InitBindingButton(inputController, navigationLeftButton, RemoteControlUiAction.NavigateLeft);
            InitBindingButton(inputController, navigationUpButton, RemoteControlUiAction.NavigateUp);
            InitBindingButton(inputController, navigationDownButton, RemoteControlUiAction.NavigateDown);
            InitBindingButton(inputController, selectActionButton, RemoteControlUiAction.Select);
            InitBindingButton(inputController, backCancelButton, RemoteControlUiAction.Back);
            InitBindingButton(inputController, virtualShiftingGearUpButton, RemoteControlUiAction.Increase);
            InitBindingButton(inputController, virtualShiftingGearDownButton, RemoteControlUiAction.Decrease);
            InitBindingButton(inputController, kudosButton, RemoteControlUiAction.Kudos);
            InitBindingButton(inputController, snapshotButton, RemoteControlUiAction.Screenshot);
            InitBindingButton(inputController, pauseResumeButton, RemoteControlUiAction.PauseResume);
            InitBindingButton(inputController, hideInterfaceButton, RemoteControlUiAction.HideInterface);
            InitBindingButton(inputController, skipWorkoutSegmentButton, RemoteControlUiAction.SkipWorkoutSegment);
            InitBindingButton(inputController, ergModeOnOffButton, RemoteControlUiAction.ToggleERGMode);
            InitBindingButton(inputController, createLapButton, RemoteControlUiAction.CreateLap);
            InitBindingButton(inputController, chatToggleButton, RemoteControlUiAction.ChatToggle);
            clickHandlersRegistered = true;

            // A button that still carries the toggled class has its dropdown shown again, so the
            // list reflects the current devices.
            if (devicesListButton.ClassListContains("toggled"))
            {
                ShowDevicesDropdown();
            }

            // Example: a selected device named Remote shows REMOTE; with no selection the layout's
            // original text comes back.
            devicesListButton.text = InputController.Instance.GetSelectedDevice()?.Name.ToUpper() ??
                                     devicesListDefaultText;

            UpdateDevicesState(inputController);
        }

        private void UpdateDevicesState(InputController inputController)
        {
            // Example: the first call with no devices sets lastHasDevices to false and
            // soft-disables the picker and all sixteen buttons; later calls with no devices then
            // return early.
            bool hasDevices = inputController.HasDevices();
            if (lastHasDevices == hasDevices)
            {
                return;
            }

            lastHasDevices = hasDevices;
            devicesListButton.SetSoftEnabled(hasDevices);
            foreach (Button button in mappingButtons)
            {
                button.SetSoftEnabled(hasDevices);
            }
        }

        private void ShowDevicesDropdown()
        {
            var inputController = InputController.Instance;
            if (inputController == null)
            {
                return;
            }

            // Names are captured once per opening, and the selection callback indexes this same
            // list for analytics.
            List<string> deviceNames = inputController.GetDevices().Select(d => d.Name).ToList();
            // With no devices the toggled class is cleared and no dropdown opens.
            if (deviceNames.Count == 0)
            {
                devicesListButton.EnableInClassList("toggled", false);
                return;
            }

            // The last lambda returns the button label from the controller's current selection, in
            // upper case, or the default text when nothing is selected.
            ShowDropdown(devicesListButton, deviceNames, inputController.SelectedDeviceIndex, selectedDeviceIndex =>
                {
                    devicesListButton.EnableInClassList("toggled", false);
                    // The selection goes to the controller; the mapping buttons repaint if it then
                    // raises UpdateConfig.
                    inputController.SelectDevice(selectedDeviceIndex);
                    AnalyticsExtensions.Fire("remote-controls-mapping-tab-device-selected",
                        "remote-controls-mapping-tab/selected-device-for-mapping/device-name/" +
                        deviceNames[selectedDeviceIndex]);
                },
                _ => InputController.Instance.GetSelectedDevice()?.Name.ToUpper() ?? devicesListDefaultText);
        }

        private void InitBindingButton(InputController inputController, Button button, RemoteControlUiAction action)
        {
            // The lookup uses the selected device's binding for this action; when there is none,
            // the button is blanked with no text and no icon.
            if (!inputController.TryGetDefaultControlBinding(action, inputController.SelectedDeviceIndex,
                    out var defaultInputBinding))
            {
                button.text = String.Empty;
                button.iconImage = default;
            }
            else
            {
                // A cached null counts as a miss, so an icon that failed to load is tried again on
                // each refresh; an icon that loads is read from Resources only once per name.
                if (!IconCache.TryGetValue(defaultInputBinding.IconName, out var vectorImage) ||
                    vectorImage == null)
                {
                    vectorImage = Resources.Load<VectorImage>("Images/Vector/" + defaultInputBinding.IconName);
                    IconCache[defaultInputBinding.IconName] = vectorImage;
                }

                // The icon wins over text; the binding's text is the fallback when no vector image
                // exists under Images/Vector.
                if (vectorImage != null)
                {
                    button.text = String.Empty;
                    button.iconImage = Background.FromVectorImage(vectorImage);
                }
                else
                {
                    button.iconImage = default;
                    button.text = defaultInputBinding.Text;
                }
            }

            // Handlers are added only on the first pass. The lambda reads SelectedDeviceIndex and
            // GetSelectedDevice at click time, so the dialog targets whichever device is selected
            // then, not the one selected at registration.
            if (!clickHandlersRegistered)
            {
                button.Clicked(() =>
                    {
                        // Passing SetItemValues lets the section repaint once the dialog receives
                        // a mapping update.
                        ParentScreen.ShowDialog(new ControlsPressKeyDialog(action, inputController.SelectedDeviceIndex,
                            inputController.GetSelectedDevice(), SetItemValues), true);
                    },
                    () =>
                        $"remote-controls-mapping-tab-change-binding-button-clicked/action/{action}/source-type/{inputController.GetSelectedDevice()?.DeviceType}");
            }
        }

        /// <summary>
        /// Static, so all instances share icons keyed by icon name; this code never removes
        /// entries.
        /// </summary>
        private static readonly Dictionary<string, VectorImage> IconCache = new();
    }
}
