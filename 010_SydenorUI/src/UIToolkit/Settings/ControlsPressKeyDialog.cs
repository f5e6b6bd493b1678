/*
 * Runs a modal flow that captures a new remote-control input for one action on one device. The
 * constructor builds the view in its scanning state. Unless the action is None, it then swaps its
 * own handlers into the InputController's UpdateConfig and BindingScanReceived delegates, keeping
 * the previous ones, and asks the controller to start mapping. A matching scan moves the view to a
 * confirmation state, where the shared primary button assigns instead of unbinding. Both handlers
 * pass every call on to the delegates they replaced, and OnClose puts those back and cancels the
 * mapping.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.Input;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Settings
{
    public class ControlsPressKeyDialog : UitkDialog
    {
        private readonly Image pressIcon;
        private readonly Label titleLabel;
        private readonly Button cancelButton;
        private readonly Button unbindKeyButton;
        private readonly Label descriptionLabel;
        /// <summary>
        /// Optional callback from the opener, run after the controller reports a mapping update;
        /// may be null.
        /// </summary>
        private readonly Action onMappingChanged;

        /// <summary>
        /// Delegates the controller held before this dialog replaced them; they are called on each
        /// event and restored in OnClose so other listeners keep receiving events.
        /// </summary>
        private readonly Action previousUpdateConfig;
        private readonly Action<BindingScanData, int> previousBindingScanReceived;

        private readonly RemoteControlUiAction action;
        private readonly int deviceIndex;
        private readonly string sourceType;
        private readonly InputController inputController;

        /// <summary>
        /// True while a scan result is shown; decides whether the two buttons mean assign and
        /// back-to-scan, or unbind and close.
        /// </summary>
        private bool awaitingConfirmation;
        /// <summary>
        /// Last scan matching this dialog's action and device; cleared whenever the user acts on it
        /// or the dialog closes.
        /// </summary>
        private BindingScanData pendingScanData;

        public override VisualElement Root { get; }

        public ControlsPressKeyDialog(RemoteControlUiAction action, int deviceIndex, IRemoteDeviceData device,
            Action onMappingChanged = null)
        {
            this.action = action;
            this.deviceIndex = deviceIndex;
            // A null device yields an empty source type, which still goes into the analytics paths
            // below.
            this.sourceType = device?.DeviceType ?? string.Empty;
            this.onMappingChanged = onMappingChanged;
            inputController = InputController.Instance;

            Root = UitkScreensManager.Instance.GetDialogAsset<ControlsPressKeyDialog>().Instantiate();

            pressIcon = Root.AssertQ<Image>("PressIcon");
            titleLabel = Root.AssertQ<Label>("TitleLabel");
            cancelButton = Root.AssertQ<Button>("CancelBindButton");
            unbindKeyButton = Root.AssertQ<Button>("UnbindKeyButton");
            descriptionLabel = Root.AssertQ<Label>("Description");

            cancelButton.Clicked(OnCancelClicked, $"remote-controls-mapping-tab/mapping-change/cancelled/source-type/{sourceType}");
            unbindKeyButton.Clicked(OnPrimaryActionClicked);

            ShowScanningState();
            ReScan();

            // With no concrete action the dialog stays in the scanning view but never hooks the
            // controller or starts a mapping.
            if (action == RemoteControlUiAction.None)
            {
                return;
            }

            // Plain assignment replaces the whole delegate, so the old values must be saved first
            // to chain them and restore them later.
            previousUpdateConfig = inputController.UpdateConfig;
            previousBindingScanReceived = inputController.BindingScanReceived;
            inputController.UpdateConfig = OnMappingUpdated;
            inputController.BindingScanReceived = OnBindingScanReceived;
            // Called after both handlers are swapped in, so events raised by this mapping reach
            // the dialog.
            inputController.OnChangeMapping(action, deviceIndex);
        }

        public override void OnClose()
        {
            // Restores only if the slot still holds this dialog's handler. Delegate equality
            // compares target and method, so a newly converted method group matches; a value
            // someone else put there in the meantime is left alone.
            if (inputController.UpdateConfig == OnMappingUpdated)
            {
                inputController.UpdateConfig = previousUpdateConfig;
            }

            if (inputController.BindingScanReceived == OnBindingScanReceived)
            {
                inputController.BindingScanReceived = previousBindingScanReceived;
            }
            
            // Mapping is cancelled on every close, including after an assignment.
            inputController.CancelChangeMapping();
            pendingScanData = null;

            base.OnClose();
        }

        private void OnMappingUpdated()
        {
            // Earlier listeners, such as a section that added a refresh with +=, run before the
            // opener's callback, and then the dialog closes.
            previousUpdateConfig?.Invoke();
            onMappingChanged?.Invoke();
            Close();
        }

        private void OnCancelClicked()
        {
            // In the scanning view, Cancel abandons the mapping and closes the dialog.
            if (!awaitingConfirmation)
            {
                inputController.CancelChangeMapping();
                pendingScanData = null;
                Close();
                return;
            }

            // In the confirmation view, Cancel returns to scanning. The controller is told to
            // reject the scan only when no pending data is held, which is the case after Assign
            // was pressed and cleared it.
            if (pendingScanData == null)
            {
                inputController.ConfirmScan(false);
            }

            pendingScanData = null;
            ShowScanningState();
        }

        private void OnPrimaryActionClicked()
        {
            pendingScanData = null;

            // In the confirmation view the button confirms the scan and leaves the dialog open; it
            // closes through OnMappingUpdated once the controller raises UpdateConfig.
            if (awaitingConfirmation)
            {
                inputController.ConfirmScan(true);
                AnalyticsExtensions.Fire("remote-controls-mapping-tab-custom-mapping",
                    $"remote-controls-mapping-tab/mapping-change/assigned/source-type/{sourceType}/action/{action}");
                return;
            }

            // In the scanning view the same button clears the action's binding for this device and
            // closes.
            AnalyticsExtensions.Fire("remote-controls-mapping-tab-custom-mapping",
                $"remote-controls-mapping-tab/mapping-change/unbind/source-type/{sourceType}/action/{action}");
            inputController.RemoveBinding(action, deviceIndex);
            inputController.CancelChangeMapping();
            Close();
        }

        private void OnBindingScanReceived(BindingScanData scanData, int sourceDeviceIndex)
        {
            // Forwarded first, so other listeners see every scan, including the ones this dialog
            // ignores.
            previousBindingScanReceived?.Invoke(scanData, sourceDeviceIndex);

            // Filters to this dialog's target. For example, a dialog for Back on device 0 ignores
            // a scan for Select from device 1, and it also ignores a null scan.
            if (scanData == null || scanData.TargetAction != action || sourceDeviceIndex != deviceIndex)
            {
                return;
            }

            pendingScanData = scanData;
            ShowScanResultState(scanData);
        }

        private void ShowScanningState()
        {
            // Resets the flag the button handlers branch on; the press icon shows only while
            // waiting for input.
            awaitingConfirmation = false;
            pressIcon.SetDisplay(true);
            titleLabel.text = I18n.Get("SettingsControlsPressAKeyTitle");
            descriptionLabel.text = I18n.Get("SettingsControlsAssignToDescription", GetActionDisplayName(action));
            unbindKeyButton.text = I18n.Get("SettingsControlsUnbindButton").ToUpper();
            cancelButton.text = I18n.Get("CancelButton").ToUpper();
        }

        private void ShowScanResultState(BindingScanData scanData)
        {
            awaitingConfirmation = true;
            pressIcon.SetDisplay(false);
            // A conflicting scan names both the action already using the input and the action
            // about to take it.
            titleLabel.text = I18n.Get(scanData.HasConflict
                ? "SettingsControlsBindingAlreadyInUseTitle"
                : "SettingsControlsConfirmBindingTitle");

            // A scan without a binding shows an empty string in the description.
            string scannedBindingText = scanData.ScannedBinding?.Text ?? "";
            if (scanData.HasConflict)
            {
                descriptionLabel.text = I18n.Get("SettingsControlsConflictAssignDescription",
                    scannedBindingText,
                    GetActionDisplayName(scanData.ConflictingAction),
                    GetActionDisplayName(action));
            }
            else
            {
                descriptionLabel.text = I18n.Get("SettingsControlsAssignDescription",
                    scannedBindingText,
                    GetActionDisplayName(action));
            }

            unbindKeyButton.text = I18n.Get("SettingsControlsAssignButton").ToUpper();
            cancelButton.text = I18n.Get("CancelButton").ToUpper();
        }

        private static string GetActionDisplayName(RemoteControlUiAction action)
        {
            // Increase and Decrease display as virtual-shifting gear labels. None and any unlisted
            // value fall back to the untranslated text Unknown.
            return action switch
            {
                RemoteControlUiAction.NavigateUp => I18n.Get("SettingsNavigationUpLabel"),
                RemoteControlUiAction.NavigateDown => I18n.Get("SettingsNavigationDownLabel"),
                RemoteControlUiAction.NavigateLeft => I18n.Get("SettingsNavigationLeftLabel"),
                RemoteControlUiAction.NavigateRight => I18n.Get("SettingsNavigationRightLabel"),
                RemoteControlUiAction.Select => I18n.Get("SettingsControlsSelectLabel"),
                RemoteControlUiAction.Back => I18n.Get("SettingsControlsBackCancelLabel"),
                RemoteControlUiAction.Increase => I18n.Get("SettingsVirtualShiftingGearUpLabel"),
                RemoteControlUiAction.Decrease => I18n.Get("SettingsVirtualShiftingGearDownLabel"),
                RemoteControlUiAction.Screenshot => I18n.Get("SettingsSnapshotLabel"),
                RemoteControlUiAction.Kudos => I18n.Get("SettingsKudosLabel"),
                RemoteControlUiAction.ToggleERGMode => I18n.Get("SettingsErgModeOnOffLabel"),
                RemoteControlUiAction.SkipWorkoutSegment => I18n.Get("SettingsSkipWorkoutSegmentLabel"),
                RemoteControlUiAction.PauseResume => I18n.Get("SettingsPauseResumeLabel"),
                RemoteControlUiAction.HideInterface => I18n.Get("SettingsHideInterfaceLabel"),
                RemoteControlUiAction.CreateLap => I18n.Get("SettingsCreateLapLabel"),
                RemoteControlUiAction.ChatToggle => I18n.Get("SettingsChatToggleLabel"),
                _ => "Unknown",
            };
        }
    }
}
