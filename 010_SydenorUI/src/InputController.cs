/*
 * A Unity component that turns Input System action callbacks and remote-device actions into plain
 * `Action` hooks the UI subscribes to, and publishes itself through the static `Instance`. `Awake`
 * builds the generated action set and a `RemoteDeviceCollection` whose events feed the private
 * handlers. `OnEnable` creates the callback delegates, maps each remote-control action to one of
 * them, subscribes them to the UI and Debug maps, and points the EventSystem's UI input module at
 * the navigate, submit and cancel actions, retrying each frame until that module exists.
 * `OnDisable` undoes these steps. Device types can be suppressed by narrowing every action map's
 * device list, and device selection, binding removal, reset and rebinding are forwarded to the
 * collection by index.
 */
using System;
using Caliburn.Micro;
using Sydenor.UI.Input;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.DeviceSet;
using PeldaRia.Analytics;
using PeldaRia.Common;
using PeldaRia.Logging;
using NLog;
using NLog.Fluent;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

namespace Sydenor.UI {
	public class InputController : MonoBehaviour {
		private static NLog.ILogger Log { get; } = SydenorLogger.GetLogger();
		public InputSystemActions InputActions { get; private set; }
		public static InputController Instance { get; private set; }
		/// <summary>
		/// Created in `Awake`. Every public method here dereferences it without a null check, so
		/// they rely on `Awake` having run first.
		/// </summary>
		private RemoteDeviceCollection connectedDevices;
		/// <summary>
		/// These three references are created lazily by `ConfigureUiInputModule`. The `??=` there
		/// reuses them across re-enables, and `OnDestroy` destroys them.
		/// </summary>
		private InputActionReference uiMoveActionReference;
		private InputActionReference uiSubmitActionReference;
		private InputActionReference uiCancelActionReference;
		/// <summary>
		/// Filled with `Add` in `OnEnable` and emptied in `OnDisable`. `Add` throws on a duplicate
		/// key, so the clear is what lets a second `OnEnable` succeed.
		/// </summary>
		private readonly Dictionary<RemoteControlUiAction, Action<InputAction.CallbackContext>> uiActionPairs = new();
		public List<IDeviceInfo> ConnectedRemotes { get; private set; } = new();

		public Action<IReadOnlyList<IRemoteDeviceData>> OnRemotesUpdated { get; set; }
		public int SelectedDeviceIndex { get; private set; } = 0;

		/// <summary>
		/// A negative index keeps the current selection, then the result is clamped into range.
		/// With 3 devices, index 5 gives 2, and index -1 with a current selection of 4 also gives
		/// 2. With no devices the index resets to 0. `UpdateConfig` fires on every path.
		/// </summary>
		public void SelectDevice(int index = 0) {
			var count = connectedDevices.Count;
			if (count == 0) {
				SelectedDeviceIndex = 0;
				UpdateConfig?.Invoke();
				return;
			}

			var requestedIndex = index < 0 ? SelectedDeviceIndex : index;
			SelectedDeviceIndex = System.Math.Clamp(requestedIndex, 0, count - 1);
			UpdateConfig?.Invoke();
		}

		/// <summary>
		/// Set by `OnChangeMapping` and reported alongside each scan result, so listeners learn
		/// which device the captured input belongs to.
		/// </summary>
		private int pendingRebindDeviceIndex = 0;

		[SerializeField] private bool isTextInputFocused;
		/// <summary>
		/// Holds base types that are matched with `IsAssignableFrom`, so suppressing `Keyboard`
		/// also excludes any device whose type derives from it.
		/// </summary>
		private readonly HashSet<Type> suppressedDeviceTypes = new();

		public bool IsTextInputFocused {
			get => isTextInputFocused;
			// The field is written before the enable call. `EnableInputTypes` skips the keyboard
			// while this flag is true, so clearing it first is what lets the setter's own call
			// lift the suppression.
			set {
				isTextInputFocused = value;
				if (value) DisableInputTypes(typeof(Keyboard));
				else EnableInputTypes(typeof(Keyboard));
			}
		}

		public void DisableInputTypes(params Type[] deviceTypes) {
			foreach (var t in deviceTypes)
				suppressedDeviceTypes.Add(t);
			UpdateActionMapsDeviceRestriction();
		}

		public void EnableInputTypes(params Type[] deviceTypes) {
			foreach (var t in deviceTypes) {
				// While a text field is focused, a caller re-enabling `Keyboard` leaves it
				// suppressed. Only the `IsTextInputFocused` setter can lift it.
				if (t == typeof(Keyboard) && isTextInputFocused) continue;
				suppressedDeviceTypes.Remove(t);
			}

			UpdateActionMapsDeviceRestriction();
		}

		private void UpdateActionMapsDeviceRestriction() {
			// A null device list lets a map use every device, which lifts any earlier restriction
			// once nothing is suppressed.
			if (suppressedDeviceTypes.Count == 0) {
				foreach (var map in InputActions.asset.actionMaps)
					map.devices = null;
				return;
			}

			// Takes a snapshot of the devices present now. With `{Keyboard}` suppressed and a
			// keyboard, mouse and gamepad attached, the maps get the mouse and gamepad. Devices
			// added later are missing until `OnInputSystemDeviceChange` recomputes the list.
			var allowedDevices = InputSystem.devices
				.Where(d => !suppressedDeviceTypes.Any(t => t.IsAssignableFrom(d.GetType())))
				.ToArray();
			foreach (var map in InputActions.asset.actionMaps)
				map.devices = allowedDevices;
		}

		/// <summary>
		/// Reads the action's current pressed state rather than waiting for a performed event.
		/// </summary>
		public bool SubmitIsPressed() {
			return InputActions.UI.Submit.IsPressed();
		}

		public Action Left { get; set; }
		public Action Right { get; set; }
		public Action Up { get; set; }
		public Action Down { get; set; }
		public Action Submit { get; set; }
		public Action Cancel { get; set; }
		public Action Tab { get; set; }
		public Action Click { get; set; }
		public Action Play { get; set; }
		public Action Scroll { get; set; }
		public Action KeyC { get; set; }
		public Action CreateSegmentDebug { get; set; }
		public Action KeyN { get; set; }
		public Action ToggleERG { get; set; }
		public Action NavigationTrigger { get; set; }
		public Action PointMove { get; set; }
		public Action ToggleDebugBar { get; set; }
		public Action ToggleDebugBarWithNavigation { get; set; }
		public Action SimulatorToggle { get; set; }
		public Action SimulatorDecreaseSmallStep { get; set; }
		public Action SimulatorIncreaseSmallStep { get; set; }
		public Action SimulatorDecreaseBigStep { get; set; }
		public Action SimulatorIncreaseBigStep { get; set; }
		public Action Increase { get; set; }
		public Action Decrease { get; set; }
		public Action Screenshot { get; set; }
		public Action Kudos { get; set; }
		public Action HideInterface { get; set; }
		public Action SkipWorkoutSegment { get; set; }
		public Action CreateLap { get; set; }
		public Action ChatToggle { get; set; }
		public Action UpdateConfig { get; set; }
		public Action<string> AnyKeyboardOrGamepadInput { get; set; }

		/// <summary>
		/// Receives the captured scan data and the device index from `pendingRebindDeviceIndex`.
		/// </summary>
		public Action<BindingScanData, int> BindingScanReceived { get; set; }

		/// <summary>
		/// The wrappers are kept in fields so that `OnDisable` can unsubscribe the exact delegate
		/// instances that `OnEnable` subscribed. A fresh lambda would not match.
		/// </summary>
		private Action<InputAction.CallbackContext> onSubmit, onCancel, onTab, onClick, onPlay;
		private Action<InputAction.CallbackContext> onScroll, onKeyC, onCreateSegmentDebug, onKeyN, onToggleERG;
		private Action<InputAction.CallbackContext> onUp, onDown, onLeft, onRight, onSelect, onNavigationTrigger;
		private Action<InputAction.CallbackContext> onPointChange, onNavigatePerformed, onF3Key, onToggleDebugBarWithNavigation;
		private Action<InputAction.CallbackContext> onSimulatorToggle, onSimulatorDecreaseSmallStep, onSimulatorIncreaseSmallStep;
		private Action<InputAction.CallbackContext> onSimulatorDecreaseBigStep, onSimulatorIncreaseBigStep;
		private Action<InputAction.CallbackContext> onIncrease, onDecrease;
		private Action<InputAction.CallbackContext> onScreenshot;
		private Action<InputAction.CallbackContext> onKudos;
		private Action<InputAction.CallbackContext> onHideInterface;
		private Action<InputAction.CallbackContext> onSkipWorkoutSegment;
		private Action<InputAction.CallbackContext> onCreateLap;
		private Action<InputAction.CallbackContext> onChatToggle;

		private Coroutine configureUiInputModuleCoroutine;

		/// <summary>
		/// The last instance to wake becomes `Instance`. `bikeDeviceSet` is null when no
		/// `DeviceSetManager` is registered, and it is passed on to the collection as-is.
		/// </summary>
		private void Awake() {
			Instance = this;
			InputActions = new InputSystemActions();

			var eventAggregator = IoC.Get<IEventAggregator>();
			var deviceSetManager = IoC.Get<DeviceSetManager>();
			var bikeDeviceSet = deviceSetManager?.BikeDeviceSet;
			var analyticsManager = IoC.Get<IUnityInputDeviceAnalyticsManager>();

			connectedDevices = new RemoteDeviceCollection(eventAggregator, analyticsManager, bikeDeviceSet);
			connectedDevices.ActionTriggered += OnDeviceActionTriggered;
			connectedDevices.RebindPathDetected += OnCollectionRebindPathDetected;
			connectedDevices.HidInputAccepted += OnHidInputAccepted;
			connectedDevices.DeviceListChanged += OnDeviceListChanged;
			connectedDevices.HidDevicesUpdated += OnHidDevicesUpdated;
			connectedDevices.UpdateConfigRequested += OnUpdateConfigRequested;

			InputActions.Enable();

			// On tvOS the touchscreen is disabled at the Input System level, so it feeds no action
			// at all.
			if (Platform.IsTvOs && Touchscreen.current != null) {
				InputSystem.DisableDevice(Touchscreen.current);
			}
		}

		/// <summary>
		/// The UI input module may not exist yet when this runs. A false return hands the work to a
		/// per-frame coroutine instead of leaving the module unconfigured.
		/// </summary>
		private void OnEnable() {
			connectedDevices.Enable();

			// Try to configure immediately; if EventSystem isn't ready yet, wait for it
			if (!ConfigureUiInputModule()) {
				Log.Debug("No InputSystemUIInputModule found on EventSystem, starting coroutine to wait for it to be added");
				configureUiInputModuleCoroutine = StartCoroutine(WaitForUiInputModule());
			}

			Application.focusChanged += OnApplicationFocusChanged;
			InputSystem.onDeviceChange += OnInputSystemDeviceChange;

			// The wrappers are rebuilt on each enable. Most ignore the callback context, so the
			// handlers in `uiActionPairs` can be invoked with `default`.
			onNavigatePerformed = _ => OnNavigatePerformed(_);
			onSubmit = _ => Submit?.Invoke();
			onCancel = _ => Cancel?.Invoke();
			onTab = _ => Tab?.Invoke();
			onClick = _ => Click?.Invoke();
			onPlay = _ => Play?.Invoke();
			onScroll = _ => Scroll?.Invoke();
			onKeyC = _ => KeyC?.Invoke();
			onCreateSegmentDebug = _ => CreateSegmentDebug?.Invoke();
			onKeyN = _ => KeyN?.Invoke();
			onToggleERG = _ => ToggleERG?.Invoke();
			onNavigationTrigger = _ => NavigationTrigger?.Invoke();
			onPointChange = _ => PointMove?.Invoke();
			onF3Key = _ => ToggleDebugBar?.Invoke();
			onToggleDebugBarWithNavigation = _ => ToggleDebugBarWithNavigation?.Invoke();
			onSimulatorToggle = _ => SimulatorToggle?.Invoke();
			onSimulatorDecreaseSmallStep = _ => SimulatorDecreaseSmallStep?.Invoke();
			onSimulatorIncreaseSmallStep = _ => SimulatorIncreaseSmallStep?.Invoke();
			onSimulatorDecreaseBigStep = _ => SimulatorDecreaseBigStep?.Invoke();
			onSimulatorIncreaseBigStep = _ => SimulatorIncreaseBigStep?.Invoke();
			onIncrease = _ => Increase?.Invoke();
			onDecrease = _ => Decrease?.Invoke();
			onScreenshot = _ => Screenshot?.Invoke();
			onKudos = _ => Kudos?.Invoke();
			onHideInterface = _ => HideInterface?.Invoke();
			onSkipWorkoutSegment = _ => SkipWorkoutSegment?.Invoke();
			onCreateLap = _ => CreateLap?.Invoke();
			onChatToggle = _ => ChatToggle?.Invoke();

			// Remote-control directions and select do not raise the `Up`/`Down`/`Left`/`Right`
			// hooks. They synthesize EventSystem events on the selected object instead (see
			// `SendNavigateEvent` and `Select`).
			onUp = _ => NavigateUp();
			onDown = _ => NavigateDown();
			onLeft = _ => NavigateLeft();
			onRight = _ => NavigateRight();
			onSelect = _ => Select();

			// `Back` shares the keyboard Cancel handler, and `PauseResume` shares Play. A remote
			// action therefore raises the same hook as its matching keyboard or gamepad action.
			uiActionPairs.Add(RemoteControlUiAction.Select, onSelect);
			uiActionPairs.Add(RemoteControlUiAction.Back, onCancel);
			uiActionPairs.Add(RemoteControlUiAction.Increase, onIncrease);
			uiActionPairs.Add(RemoteControlUiAction.Decrease, onDecrease);
			uiActionPairs.Add(RemoteControlUiAction.NavigateUp, onUp);
			uiActionPairs.Add(RemoteControlUiAction.NavigateDown, onDown);
			uiActionPairs.Add(RemoteControlUiAction.NavigateLeft, onLeft);
			uiActionPairs.Add(RemoteControlUiAction.NavigateRight, onRight);
			uiActionPairs.Add(RemoteControlUiAction.Screenshot, onScreenshot);
			uiActionPairs.Add(RemoteControlUiAction.Kudos, onKudos);
			uiActionPairs.Add(RemoteControlUiAction.PauseResume, onPlay);
			uiActionPairs.Add(RemoteControlUiAction.HideInterface, onHideInterface);
			uiActionPairs.Add(RemoteControlUiAction.SkipWorkoutSegment, onSkipWorkoutSegment);
			uiActionPairs.Add(RemoteControlUiAction.CreateLap, onCreateLap);
			uiActionPairs.Add(RemoteControlUiAction.ToggleERGMode, onToggleERG);
			uiActionPairs.Add(RemoteControlUiAction.ChatToggle, onChatToggle);

			// Subscribe to input actions from UI action map
			var uiActions = InputActions.UI;
			// Only `performed` is subscribed, so each hook fires once per completed interaction,
			// not on start or cancel.
			uiActions.Navigate.performed += onNavigatePerformed;
			uiActions.Submit.performed += onSubmit;
			uiActions.Cancel.performed += onCancel;
			uiActions.Tab.performed += onTab;
			uiActions.Click.performed += onClick;
			uiActions.Play.performed += onPlay;
			uiActions.ScrollWheel.performed += onScroll;
			uiActions.KeyC.performed += onKeyC;
			uiActions.CreateSegmentDebug.performed += onCreateSegmentDebug;
			uiActions.KeyN.performed += onKeyN;
			uiActions.ToggleERG.performed += onToggleERG;
			uiActions.NavigationTrigger.performed += onNavigationTrigger;
			uiActions.Point.performed += onPointChange;
			uiActions.ToggleDebugBar.performed += onF3Key;
			uiActions.Increase.performed += onIncrease;
			uiActions.Decrease.performed += onDecrease;
			uiActions.Screenshot.performed += onScreenshot;
			uiActions.Kudos.performed += onKudos;
			uiActions.HideInterface.performed += onHideInterface;
			uiActions.SkipWorkoutSegment.performed += onSkipWorkoutSegment;
			uiActions.CreateLap.performed += onCreateLap;
			uiActions.ToggleChat.performed += onChatToggle;

			var debugActions = InputActions.Debug;
			debugActions.SimulatorToggle.performed += onSimulatorToggle;
			debugActions.SimulatorDecreasePowerSmallStep.performed += onSimulatorDecreaseSmallStep;
			debugActions.SimulatorIncreasePowerSmallStep.performed += onSimulatorIncreaseSmallStep;
			debugActions.SimulatorDecreasePowerBigStep.performed += onSimulatorDecreaseBigStep;
			debugActions.SimulatorIncreasePowerBigStep.performed += onSimulatorIncreaseBigStep;
			debugActions.ToggleDebugBarWithNavigation.performed += onToggleDebugBarWithNavigation;
		}

		/// <summary>
		/// Polls once per frame until configuration succeeds. `OnDisable` stops it if the component
		/// is disabled first.
		/// </summary>
		private IEnumerator WaitForUiInputModule() {
			while (!ConfigureUiInputModule()) {
				yield return null;
			}
		}

		/// <summary>
		/// Configures the InputSystemUIInputModule with our action references.
		/// Returns true if successful, false if the module is not yet available.
		/// </summary>
		private bool ConfigureUiInputModule() {
			// This fails both when there is no current EventSystem and when its module is of
			// another type. In either case the caller keeps waiting.
			if (EventSystem.current?.currentInputModule is not InputSystemUIInputModule uiInputModule) {
				return false;
			}

			uiMoveActionReference ??= InputActionReference.Create(InputActions.UI.Navigate);
			uiSubmitActionReference ??= InputActionReference.Create(InputActions.UI.Submit);
			uiCancelActionReference ??= InputActionReference.Create(InputActions.UI.Cancel);

			// Points the module's move, submit and cancel at the same action instances this
			// controller listens to. UI navigation then follows any device restriction set on the
			// maps.
			uiInputModule.move = uiMoveActionReference;
			uiInputModule.submit = uiSubmitActionReference;
			uiInputModule.cancel = uiCancelActionReference;

			Log.Info("InputSystemUIInputModule configured successfully");
			return true;
		}

		/// <summary>
		/// The coroutine is stopped first so it cannot configure the module after the component has
		/// been disabled.
		/// </summary>
		private void OnDisable() {
			if (configureUiInputModuleCoroutine != null) {
				StopCoroutine(configureUiInputModuleCoroutine);
				configureUiInputModuleCoroutine = null;
			}

			connectedDevices.Disable();

			Application.focusChanged -= OnApplicationFocusChanged;
			InputSystem.onDeviceChange -= OnInputSystemDeviceChange;

			var uiActions = InputActions.UI;
			uiActions.Navigate.performed -= onNavigatePerformed;
			uiActions.Submit.performed -= onSubmit;
			uiActions.Cancel.performed -= onCancel;
			uiActions.Tab.performed -= onTab;
			uiActions.Click.performed -= onClick;
			uiActions.Play.performed -= onPlay;
			uiActions.ScrollWheel.performed -= onScroll;
			uiActions.KeyC.performed -= onKeyC;
			uiActions.CreateSegmentDebug.performed -= onCreateSegmentDebug;
			uiActions.KeyN.performed -= onKeyN;
			uiActions.ToggleERG.performed -= onToggleERG;
			uiActions.NavigationTrigger.performed -= onNavigationTrigger;
			uiActions.Point.performed -= onPointChange;
			uiActions.ToggleDebugBar.performed -= onF3Key;
			uiActions.Increase.performed -= onIncrease;
			uiActions.Decrease.performed -= onDecrease;
			uiActions.Screenshot.performed -= onScreenshot;
			uiActions.Kudos.performed -= onKudos;
			uiActions.HideInterface.performed -= onHideInterface;
			uiActions.SkipWorkoutSegment.performed -= onSkipWorkoutSegment;
			uiActions.CreateLap.performed -= onCreateLap;
			uiActions.ToggleChat.performed -= onChatToggle;

			var debugActions = InputActions.Debug;
			debugActions.SimulatorToggle.performed -= onSimulatorToggle;
			debugActions.SimulatorDecreasePowerSmallStep.performed -= onSimulatorDecreaseSmallStep;
			debugActions.SimulatorIncreasePowerSmallStep.performed -= onSimulatorIncreaseSmallStep;
			debugActions.SimulatorDecreasePowerBigStep.performed -= onSimulatorDecreaseBigStep;
			debugActions.SimulatorIncreasePowerBigStep.performed -= onSimulatorIncreaseBigStep;
			debugActions.ToggleDebugBarWithNavigation.performed -= onToggleDebugBarWithNavigation;

			// Required because `OnEnable` adds the same keys again.
			uiActionPairs.Clear();
		}

		/// <summary>
		/// Devices are rescanned only when focus returns; losing focus does nothing.
		/// </summary>
		private void OnApplicationFocusChanged(bool hasFocus) {
			if (hasFocus) {
				Log.Info("Application regained focus, rescanning devices");
				connectedDevices.Rescan();
			}
		}


		/// <summary>
		/// Recomputes only while a restriction is active. Otherwise the maps already accept every
		/// device, including new ones.
		/// </summary>
		private void OnInputSystemDeviceChange(InputDevice device, InputDeviceChange change) {
			if (suppressedDeviceTypes.Count > 0)
				UpdateActionMapsDeviceRestriction();
		}


		public bool HasDevices() {
			return connectedDevices.Devices.Count > 0;
		}

		public IReadOnlyList<IRemoteDeviceData> GetDevices() {
			return connectedDevices.Devices;
		}

		/// <summary>
		/// `SelectedDeviceIndex` is 0 when the list is empty, so what comes back then depends on
		/// how `GetAt` treats an index outside the list.
		/// </summary>
		public IRemoteDeviceData GetSelectedDevice() {
			return connectedDevices.GetAt(SelectedDeviceIndex);
		}

		private void NavigateUp() {
			SendNavigateEvent(MoveDirection.Up);
		}

		private void NavigateDown() {
			SendNavigateEvent(MoveDirection.Down);
		}

		private void NavigateLeft() {
			SendNavigateEvent(MoveDirection.Left);
		}

		private void NavigateRight() {
			SendNavigateEvent(MoveDirection.Right);
		}

		/// <summary>
		/// An interactable Button has its `onClick` invoked directly. Any other selected object,
		/// including a non-interactable button, gets a submit event instead. `Submit` is raised in
		/// both cases, and nothing at all happens when no object is selected.
		/// </summary>
		private void Select() {
			var eventSystem = EventSystem.current;

			if (eventSystem != null && eventSystem.currentSelectedGameObject != null) {
				var selectedButton = eventSystem.currentSelectedGameObject.GetComponent<Button>();

				if (selectedButton != null && selectedButton.interactable) {
					selectedButton.onClick.Invoke();
				}
				else {
					ExecuteEvents.Execute(
						target: eventSystem.currentSelectedGameObject,
						eventData: new BaseEventData(eventSystem),
						functor: ExecuteEvents.submitHandler);
				}

				Submit?.Invoke();
			}
		}

		private void SendNavigateEvent(MoveDirection direction) {
			var eventSystem = EventSystem.current;

			if (eventSystem != null && eventSystem.currentSelectedGameObject != null) {
				// The direction maps to a unit vector. Any other value gives zero, but only the
				// four listed directions are passed in from this class.
				var axisEvent = new AxisEventData(eventSystem) {
					moveVector = direction switch {
						MoveDirection.Up => Vector2.up,
						MoveDirection.Down => Vector2.down,
						MoveDirection.Left => Vector2.left,
						MoveDirection.Right => Vector2.right,
						_ => Vector2.zero
					},
					moveDir = direction
				};

				ExecuteEvents.Execute(
					target: eventSystem.currentSelectedGameObject,
					eventData: axisEvent,
					functor: ExecuteEvents.moveHandler
				);

				// Raises the `NavigationTrigger` hook after the move. Passing `default` works
				// because the wrapper ignores its argument.
				onNavigationTrigger?.Invoke(default);
			}
		}

		/// <summary>
		/// Each axis needs a magnitude above 0.8, and the checks run in a fixed order: down, up,
		/// left, right. A diagonal (0.9, -0.9) raises only `Down`, while (0.5, 0.5) raises nothing.
		/// </summary>
		private void OnNavigatePerformed(InputAction.CallbackContext context) {
			var navigationValue = context.ReadValue<Vector2>();

			if (navigationValue.y < -0.8f) {
				Down?.Invoke();
				return;
			}

			if (navigationValue.y > 0.8f) {
				Up?.Invoke();
				return;
			}

			if (navigationValue.x < -0.8f) {
				Left?.Invoke();
				return;
			}

			if (navigationValue.x > 0.8f) {
				Right?.Invoke();
				return;
			}
		}

		/// <summary>
		/// The action references are ScriptableObjects created at runtime, so they are destroyed
		/// explicitly and cleared, which keeps later null checks accurate.
		/// </summary>
		private void OnDestroy() {
			connectedDevices.Dispose();

			if (uiMoveActionReference != null) {
				Destroy(uiMoveActionReference);
				uiMoveActionReference = null;
			}

			if (uiSubmitActionReference != null) {
				Destroy(uiSubmitActionReference);
				uiSubmitActionReference = null;
			}

			if (uiCancelActionReference != null) {
				Destroy(uiCancelActionReference);
				uiCancelActionReference = null;
			}

			// Guards against a destroy without a completed `Awake`, where no action set was built.
			if (InputActions == null) return;
			InputActions.Disable();
			InputActions.Dispose();
		}

		/// <summary>
		/// A negative index returns false without consulting the collection.
		/// </summary>
		public bool RemoveBinding(RemoteControlUiAction action, int deviceIndex) {
			if (deviceIndex < 0) return false;
			return connectedDevices.RemoveBinding(action, deviceIndex);
		}

		/// <summary>
		/// Aborts any rebind in progress before resetting, so a late scan cannot overwrite the
		/// restored defaults. It does nothing when no device is at the selected index, but still
		/// raises `UpdateConfig`.
		/// </summary>
		public void ResetToDefaultBindings() {
			CancelChangeMapping();
			var selectedDevice = connectedDevices.GetAt(SelectedDeviceIndex);
			selectedDevice?.ResetBindings();
			UpdateConfig?.Invoke();
		}

		/// <summary>
		/// Returns false with a null out value both when no device is at the index and when the
		/// device has no binding data for the action.
		/// </summary>
		public bool TryGetDefaultControlBinding(RemoteControlUiAction action, int deviceIndex, out IRemoteControlBindingData bindingData) {
			var device = connectedDevices.GetAt(deviceIndex);
			if (device != null) {
				bindingData = device.GetBindingData(action);
				if (bindingData != null) return true;
			}

			bindingData = null;
			return false;
		}


		/// <summary>
		/// Returns the connected remote devices, optionally filtered by connection type.
		/// </summary>
		public IReadOnlyList<IRemoteDeviceData> GetConnectedDevices(RemoteDeviceConnectionType connectionType = RemoteDeviceConnectionType.None) {
			// `None` means no filtering. Any other type is looked up in the collection.
			if (connectionType == RemoteDeviceConnectionType.None) return connectedDevices.Devices;
			var filteredDevices = connectedDevices.GetDevicesInfoByType(connectionType);
			return filteredDevices;
		}

		/// <summary>
		/// Starts capturing the next input on the given device as the new binding for the given action.
		/// The captured path is delivered through <see cref="BindingScanReceived"/>.
		/// A negative device index does nothing.
		/// </summary>
		public void OnChangeMapping(RemoteControlUiAction actionType, int deviceIndex) {
			if (deviceIndex < 0) return;
			pendingRebindDeviceIndex = deviceIndex;
			connectedDevices.OnChangeMapping(deviceIndex, actionType);
		}

		/// <summary>
		/// When no one listens to `BindingScanReceived`, the scan is approved right away. When
		/// someone does, that listener must call `ConfirmScan` to finish the rebind.
		/// </summary>
		private void OnCollectionRebindPathDetected(BindingScanData scanBindingData) {
			if (scanBindingData == null) return;
			BindingScanReceived?.Invoke(scanBindingData, pendingRebindDeviceIndex);
			if (BindingScanReceived == null) ConfirmScan(true);
		}

		/// <summary>
		/// Accepts or rejects the binding captured by the pending rebind.
		/// </summary>
		public void ConfirmScan(bool approved) {
			connectedDevices.ConfirmScan(approved);
		}

		/// <summary>
		/// Aborts any pending rebind.
		/// </summary>
		public void CancelChangeMapping() {
			connectedDevices.CancelPendingInputRebind();
		}


		/// <summary>
		/// Handlers are invoked with a default context, which the wrappers ignore. After
		/// `OnDisable` has cleared the map, any action the collection still reports is logged as an
		/// error.
		/// </summary>
		private void OnDeviceActionTriggered(RemoteControlUiAction actionKey) {
			if (!uiActionPairs.TryGetValue(actionKey, out var action)) {
				Log.Error("No UI action pair found for: {ActionKey}", actionKey);
				return;
			}

			action?.Invoke(default);
		}

		private void OnHidInputAccepted(string path) {
			AnyKeyboardOrGamepadInput?.Invoke(path);
		}

		/// <summary>
		/// The hint goes through `SelectDevice`'s clamping. A negative hint keeps the current
		/// selection.
		/// </summary>
		private void OnDeviceListChanged(int indexHint) {
			SelectDevice(indexHint);
		}

		private void OnHidDevicesUpdated(List<IRemoteDeviceData> devices) {
			OnRemotesUpdated?.Invoke(devices);
		}

		/// <summary>
		/// Rebuilds a new list of the `DeviceInfo` values of HID devices, skipping null entries,
		/// before telling listeners to refresh.
		/// </summary>
		private void OnUpdateConfigRequested() {
			ConnectedRemotes = connectedDevices.Devices
				.Where(d => d.ConnectionType == RemoteDeviceConnectionType.Hid)
				.Select(d => d.DeviceInfo)
				.Where(info => info != null)
				.ToList();
			UpdateConfig?.Invoke();
		}
	}
}
