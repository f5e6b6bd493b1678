/*
 * Builds and drives an in-game debug overlay with UI Toolkit. Init adds a controller and a
 * UIDocument to the same GameObject, and LoadViews then looks up named elements in the document's
 * tree and wires buttons to the controller or to local handlers that zoom, toggle contrast or open
 * sub-panels. Other code pushes readings in through the Set* and Show* methods, which write label
 * text and show or hide boxes. The contrast and zoom settings are stored through a PlayerPrefs
 * wrapper with prefixed keys and read back each time the views load. OnEnable can reload the views
 * only after Init has created the controller and document.
 */
using System;
using System.Linq;
using PeldaRia.Utils;
using Sydenor.Backend.Utils;
using PeldaRia.Common;
using Sydenor.UI.Common.ScreenSystem;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.Sys.Debug.DebugBar.Cache;
using Sydenor.UI.Sys.Debug.DebugBar.DeepLink;
using Sydenor.UI.Sys.Debug.DebugBar.Garage;
using Sydenor.UI.Sys.Debug.DebugBar.Quality;
using Sydenor.UI.Sys.Debug.DebugBar.Scaling;
using Sydenor.UI.Sys.Debug.DebugBar.Settings;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;

namespace Sydenor.UI.Sys.Debug.DebugBar
{
    public class DebugBar : MonoBehaviour
    {
        /// <summary>
        /// Prepended to every key in the PlayerPrefs wrapper below, so "highContrast" is stored as
        /// "DebugBar_highContrast".
        /// </summary>
        private const string DebugBarPrefsPrefix = "DebugBar_";
        private DebugBarController controller;
        private DebugBarNavigation navigation;
        private UIDocument document;
        private VisualElement root;
        private bool highContrast;

        [SerializeField]
        private PanelSettings panelSettings;
        [SerializeField] private VisualTreeAsset debugBarAsset;
        [SerializeField] private VisualTreeAsset cacheAsset;
        [SerializeField] private VisualTreeAsset deepLinkAsset;
        [SerializeField] private VisualTreeAsset garageAsset;
        [SerializeField] private VisualTreeAsset screensAsset;
        [SerializeField] private VisualTreeAsset settingsAsset;
        [SerializeField] private VisualTreeAsset qualityAsset;

        // UI
        private VisualElement      background;
        private VisualElement      ear;
        private VisualElement      lowMemoryIndicator;
        private Label              memoryAllocated;
        private Label              memoryReserved;
        private Label              memoryGpu;
        private Label              quality;
        private Label              fps;
        private VisualElement      careerBox;
        private Label              career;
        private VisualElement      lagsBox;
        private Label              lags;
        private Label              simulator;
        private VisualElement      playerBox;
        private Label              playerType;
        private Button             contrastButton;
        private Button             plusButton;
        private Button             minusButton;
        private Button             cacheButton;
        private Button             lmButton;
        private Button             toastButton;
        private Button             rideAlertButton;
        private Button             garageButton;
        private Button             scalingButton;
        private Button             settingsButton;
        private Button             qualityButton;
        private Button             deepLinkButton;
        private Button             iconCreatorButton;

        // Care debug UI
        private VisualElement simulatorBox;
        private Button        simulatorButton;
        private Slider        simulatorSlider;
        private Label         simulatorValueLabel;
        private VisualElement careerModifyBox;
        private Button        careerPlus;
        private Button        careerMinus;
        /// <summary>
        /// Running product of all zoom factors applied so far; two plus clicks give 0.9 * 0.9 =
        /// 0.81, and the value is persisted and read back in LoadViews.
        /// </summary>
        private float         referenceResMultiplier = 1f;


        /// <summary>
        /// Depends on root, which is only set by Init and LoadViews.
        /// </summary>
        public bool Shown
        {
            get => root.GetDisplay();

            set => root.SetDisplay(value);
        }


        /// <summary>
        /// Initializes the debug bar.
        /// </summary>
        public void Init()
        {
            // Sets the base reference width for the platform; LoadViews later multiplies this
            // width by the saved zoom multiplier, while the height component stays as given here.
            panelSettings.referenceResolution = Platform.IsMobile ? new Vector2Int(1300, 1) : new Vector2Int(1920, 1);

            // The controller must exist before LoadViews runs, because LoadViews binds several
            // buttons directly to its methods.
            controller                = gameObject.AddComponent<DebugBarController>();
            document                  = gameObject.AddComponent<UIDocument>();
            document.panelSettings    = this.panelSettings;
            document.visualTreeAsset  = this.debugBarAsset;
            // This writes to the assigned PanelSettings asset, so the sorting order and reference
            // resolution apply to any document sharing it.
            document.panelSettings.sortingOrder = ScreenOrder.DebugBar;
            root                      = document.rootVisualElement;

            LoadViews();
        }


        /// <summary>
        /// MonoBehaviour.
        /// </summary>
        private void OnEnable()
        {
            // Before Init the controller is null, so nothing loads. Afterwards, the views are
            // reloaded only when the document's root differs from the cached one, as happens when
            // the UIDocument rebuilds its tree. An unchanged tree keeps its handlers and is not
            // wired twice.
            if (controller != null && root != document.rootVisualElement)
            {
                LoadViews();
            }
        }


        private void OnDestroy()
        {
            // Navigation is created in LoadViews, so it is still null if the views never loaded.
            navigation?.Dispose();
        }


        private void LoadViews()
        {
            // Caching the current root here lets OnEnable detect a later rebuild of the tree.
            root               = document.rootVisualElement;

            // Loading views
            background         = root.AssertQ("Background");
            // Every lookup is by element name in the debug bar asset, so renaming an element there
            // requires the matching change here.
            ear                = background.AssertQ("Ear");

            VisualElement staticTop  = root.AssertQ("Static");
            lowMemoryIndicator = staticTop.AssertQ("LowMemoryWarning");
            memoryAllocated    = staticTop.AssertQ("MemoryAllocated").AssertQ<Label>("Value");
            memoryReserved     = staticTop.AssertQ("MemoryReserved").AssertQ<Label>("Value");
            memoryGpu          = staticTop.AssertQ("MemoryGpu").AssertQ<Label>("Value");
            quality            = staticTop.AssertQ("Quality").AssertQ<Label>("Value");
            fps                = staticTop.AssertQ("Fps").AssertQ<Label>("Value");
            careerBox          = staticTop.AssertQ("Career");
            career             = careerBox.AssertQ<Label>("Value");
            lagsBox            = staticTop.AssertQ("Lags");
            lags               = lagsBox.AssertQ<Label>("Value");
            simulator          = staticTop.AssertQ("Simulator").AssertQ<Label>("Value");
            playerBox          = staticTop.AssertQ("Player");
            playerType         = playerBox.AssertQ("PlayerType").AssertQ<Label>("Value");

            VisualElement dynamicTop = root.AssertQ("Dynamic");
            contrastButton     = dynamicTop.AssertQ<Button>("ContrastButton");
            plusButton         = dynamicTop.AssertQ<Button>("PlusButton");
            minusButton        = dynamicTop.AssertQ<Button>("MinusButton");
            cacheButton        = dynamicTop.AssertQ<Button>("CacheButton");
            lmButton           = dynamicTop.AssertQ<Button>("LMButton");
            toastButton        = dynamicTop.AssertQ<Button>("ToastButton");
            rideAlertButton    = dynamicTop.AssertQ<Button>("RideAlertButton");
            garageButton       = dynamicTop.AssertQ<Button>("GarageButton");
            scalingButton      = dynamicTop.AssertQ<Button>("ScalingButton");
            settingsButton     = dynamicTop.AssertQ<Button>("SettingsButton");
            qualityButton      = dynamicTop.AssertQ<Button>("QualityButton");
            deepLinkButton     = dynamicTop.AssertQ<Button>("DeepLinkButton");
            iconCreatorButton  = dynamicTop.AssertQ<Button>("IconCreatorButton");
            
            simulatorBox      = dynamicTop.AssertQ("Simulator");
            simulatorButton   = simulatorBox.AssertQ<Button>("Button");
            simulatorSlider   = simulatorBox.AssertQ<Slider>("Slider");
            simulatorValueLabel = simulatorBox.AssertQ<Label>("Value");
            careerModifyBox   = dynamicTop.AssertQ("Career");
            careerPlus        = careerModifyBox.AssertQ<Button>("Plus");
            careerMinus       = careerModifyBox.AssertQ<Button>("Minus");
            
            // Starts collapsed; ToggleExpand and the navigation callback are what add or remove
            // the "expanded" class afterwards.
            background.EnableInClassList("expanded", false);

            // Background clicks
            background.AddManipulator(new Clickable(ToggleExpand));
            ear.AddManipulator(new Clickable(ToggleExpand));

            // Stays hidden until ShowLowMemoryWarning shows it for a few seconds.
            lowMemoryIndicator.AddToClassList("hidden");

            // UI buttons
            contrastButton.clicked += () => ToggleHighContrast();

            plusButton.clicked  += () => ZoomInterface(1);
            minusButton.clicked += () => ZoomInterface(-1);

            cacheButton.clicked += () => ToggleDebugPanel<DebugBarCache>("Cache", cacheAsset);
            lmButton.clicked    += () => LowMemoryWarning.TestInvoke();
            toastButton.clicked += controller.ShowToast;

            rideAlertButton.clicked += controller.ShowRideAlert;

            garageButton.clicked   += () => ToggleDebugPanel<DebugBarGarage>("Garage", garageAsset);
            scalingButton.clicked  += () => ToggleDebugPanel<DebugBarScreens>("Screens", screensAsset);
            settingsButton.clicked += () => ToggleDebugPanel<DebugBarSettings>("Settings", settingsAsset);
            qualityButton.clicked  += () => ToggleDebugPanel<DebugBarQuality>("Quality", qualityAsset);
            deepLinkButton.clicked += () => ToggleDebugPanel<DebugBarDeepLink>("DeepLink", deepLinkAsset);
            simulatorButton.clicked += controller.ToggleSimulator;
            // Slider moves always switch the simulator on with the new value. SetSimulatorState
            // writes back to the slider without notifying, so it does not re-enter this callback.
            simulatorSlider.RegisterCallback<ChangeEvent<float>>(evt => controller.SetSimulator(true, evt.newValue));
            
            careerPlus.clicked  += controller.IncreaseCareerLevel;
            careerMinus.clicked += controller.DecreaseCareerLevel;
            
            // Navigation gets the root and a callback that expands or collapses the background.
            // ToggleDebugPanel asks it to rescan after adding a panel.
            navigation = new DebugBarNavigation(root, toggleOn => background.EnableInClassList("expanded", toggleOn));
            // The icon creator button is hidden on every load. No click handler is attached to it
            // here.
            iconCreatorButton.SetDisplay(false);
            // A stored 1 means high contrast on. The default 0 means off when the key is missing,
            // and ToggleHighContrast writes the value back.
            ToggleHighContrast(forceValue: GetPrefValue("highContrast", 0) == 1);
            referenceResMultiplier = GetPrefValue("referenceResMultiplier", 1f);
            // Multiplies the current reference width by the saved multiplier and rounds it, e.g.
            // 1920 * 0.81 = 1555.2 becomes 1555.
            panelSettings.referenceResolution = new Vector2Int(Mathf.RoundToInt(panelSettings.referenceResolution.x * referenceResMultiplier), panelSettings.referenceResolution.y);
        }


        private void ZoomInterface(int direction)
        {
            // Plus uses 0.9 to shrink the reference width and minus uses 1/0.9 to grow it, so one
            // of each cancels out: 1920 becomes 1728, then 1920 again. The resolution is rounded
            // at each step while the multiplier stays a float, so after many clicks the two can
            // differ slightly.
            var zoomFactor = direction > 0 ? 0.9f : 1f / 0.9f;
            panelSettings.referenceResolution = new Vector2Int(Mathf.RoundToInt(panelSettings.referenceResolution.x * zoomFactor), panelSettings.referenceResolution.y);
            referenceResMultiplier *= zoomFactor;
            SetPrefValue("referenceResMultiplier", referenceResMultiplier);
        }

        /// <summary>
        /// Toggles the passed UIToolkit panel.
        /// </summary>
        /// <typeparam name="T">A sub-type of UitkTemplateScript, the name is self explanatory.</typeparam>
        /// <param name="name">The visual element name</param>
        /// <param name="asset">The visual tree asset.</param>
        /// <exception cref="Exception">Might throw exception if the instantiation of the type source throws it.</exception>
        private void ToggleDebugPanel<T>(string name, VisualTreeAsset asset) where T : UitkTemplateScript
        {
            // Only direct children of root are searched. The panel's name doubles as its open
            // state: if it is present the panel is removed, and if it is absent the panel is
            // created.
            var panel = root.Children().FirstOrDefault(x => x.name == name);

            if (panel != null)
            {
                panel.RemoveFromHierarchy();
                return;
            }

            if (asset == null)
            {
                UnityEngine.Debug.LogError("DebugBar: Missing asset for " + name + " panel.");
                return;
            }

            panel            = asset.CloneTree();
            // With picking ignored, the panel's own container does not catch pointer events. Its
            // children keep their own picking modes.
            panel.pickingMode = PickingMode.Ignore;
            panel.name       = name;
            // A newly created panel must be styled here, because ToggleHighContrast only updates
            // elements already in the tree.
            panel.Q(className: "background-color")?.EnableInClassList("high-contrast", highContrast);

            // Reflection calls T's constructor that takes the VisualElement, and the instance is
            // not stored here. If that constructor throws or is missing, the exception propagates
            // and the panel is never added to root.
            Activator.CreateInstance(typeof(T), panel);

            root.Add(panel);

            // Runs after the panel is attached, so the rescan includes the new elements.
            navigation.ReScan();
        }

        public void ToggleHighContrast(bool? forceValue = null)
        {
            // A null argument flips the current state, and a value forces it; LoadViews uses the
            // forced form to apply the saved preference.
            highContrast = forceValue ?? !highContrast;

            // Reaches every element with the "background-color" class currently in the tree,
            // including any open sub-panels.
            root.Query(className: "background-color").ForEach(x => x.EnableInClassList("high-contrast", highContrast));
            SetPrefValue("highContrast", highContrast ? 1 : 0);
        }
        
        /// <summary>
        /// Updates the FPS indicator.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetFps(float? value)
        {
            // A null value shows "---"; otherwise one decimal is shown, e.g. 59.94 becomes "59.9
            // fps".
            fps.text = value != null ? $"{value:0.0} fps" : "---";
        }

        public void SetQuality(string value)
        {
            quality.text = value;
        }
        
        /// <summary>
        /// Updates the memory indicators.
        /// </summary>
        /// <param name="allocated">The allocated.</param>
        /// <param name="reserved">The reserved.</param>
        /// <param name="gpu">The gpu.</param>
        public void SetMemory(long? allocated, long? reserved, long? gpu)
        {
            // Each reading is handled on its own, so one null value shows "---" while the others
            // are still formatted.
            memoryAllocated.text = allocated != null ? Units.FormatMemory(allocated.Value) : "---";
            memoryReserved.text  = reserved != null ? Units.FormatMemory(reserved.Value) : "---";
            memoryGpu.text       = gpu != null ? Units.FormatMemory(gpu.Value) : "---";
        }
        
        public void SetCareer(string value)
        {
            // A null or empty value hides the box, but the text is assigned in both cases.
            careerBox.SetDisplay(!string.IsNullOrEmpty(value));
            career.text = value;
        }

        public void SetLags(int? value)
        {
            // When the value is null the box is hidden and the label keeps whatever it showed
            // last.
            lagsBox.SetDisplay(value != null);

            if (value != null)
            {
                lags.text = $"{value.Value}";
            }
        }
        
        /// <summary>
        /// Updates the Care client related debug indicators.
        /// </summary>
        /// <param name="available">If player is available.</param>
        /// <param name="on">if Care client is in Simulator mode.</param>
        public void SetSimulatorState(bool available, bool on, float power, float relativePower)
        {
            // There are three states. Unavailable hides all simulator controls. Off keeps the
            // toggle button but hides the slider and value. On shows everything.
            if (!available)
            {
                simulator.text = "Unavailable";
                simulatorBox.SetDisplay(false);
                return;
            }
            
            simulatorBox.SetDisplay(true);
            
            if (!on)
            {
                simulator.text = "Off";
                simulatorValueLabel.SetDisplay(false);
                simulatorSlider.SetDisplay(false);
                simulatorButton.text = "Simulator OFF";
                return;
            }

            // Power is rounded to whole watts, e.g. 152.6 becomes "153 W".
            simulator.text = $"{power:0} W";
            simulatorValueLabel.SetDisplay(true);
            simulatorSlider.SetDisplay(true);
            simulatorValueLabel.text = $"{power:0} W";
            simulatorButton.text = "Simulator ON";
            // Setting the value without notifying keeps the slider's ChangeEvent callback from
            // sending the value straight back to the controller.
            simulatorSlider.SetValueWithoutNotify(relativePower);
        }
        
        /// <summary>
        /// Updates the player indicator when there is no video.
        /// </summary>
        public void SetNoVideo()
        {
            playerBox.SetDisplay(false);
        }
        
        /// <summary>
        /// Updates the player indicator to show the AVR video player state.
        /// </summary>
        /// <param name="ready">Shows that the player is ready.</param>
        public void SetAvrVideo(bool ready)
        {
            playerBox.SetDisplay(true);
            playerType.text = ready ? "AVRPlayer" : "AVRPlayer...";
        }
        
        /// <summary>
        /// Updates the player indicator to show Sydenor player state.
        /// </summary>
        /// <param name="ready">Shows that the player is ready.</param>
        /// <param name="name">The video name.</param>
        public void SetSydenorVideo(bool ready, string name)
        {
            playerBox.SetDisplay(true);
            // When ready, the name is shown, with null giving empty text. When not ready, "..." is
            // appended, and a null name gives just "...".
            playerType.text = ready ? name ?? "" : name + "...";
        }
        
        /// <summary>
        /// Shows the low memory warning indicator.
        /// </summary>
        public void ShowLowMemoryWarning()
        {
            lowMemoryIndicator.RemoveFromClassList("hidden");
            // Each call schedules its own hide after 3000 ms. If it is called at 0 ms and again at
            // 2000 ms, the first pending hide still fires at 3000 ms, so the second warning shows
            // for only one second.
            lowMemoryIndicator.schedule.Execute(() => lowMemoryIndicator.AddToClassList("hidden")).StartingIn(3000);
        }
        
        public void FireLagSignalEffect()
        {
            playerBox.AddToClassList("lag");
            // The "lag" class is added for 100 ms to make a short flash on the player box.
            playerBox.schedule.Execute(() => playerBox.RemoveFromClassList("lag")).StartingIn(100);            
        }
        
        
        public void ShowCareerDetailScreenDebugViews(bool show)
        {
            careerModifyBox.SetDisplay(show);
        }


        public void ShowRideAlertButton(bool show)
        {
            rideAlertButton.SetDisplay(show);
        }


        private void ToggleExpand()
        {
            // Clicks on both the background and the ear land here, and each click flips the
            // "expanded" class.
            background.ToggleClass("expanded");
        }

        //We dont trust player prefs so we wrap them and use namespaced keys :)
        #region PlayerPrefs Wrapper

        public float GetPrefValue(string key, float defaultValue)
        {
            // The type of the default argument selects the overload, e.g. 0 reads an int and 1f
            // reads a float, so a key must be read with the type it was written with. A missing
            // key returns the default.
            return !PlayerPrefs.HasKey(DebugBarPrefsPrefix + key) ? defaultValue : PlayerPrefs.GetFloat(DebugBarPrefsPrefix + key);
        }

        public int GetPrefValue(string key, int defaultValue)
        {
            return !PlayerPrefs.HasKey(DebugBarPrefsPrefix + key) ? defaultValue : PlayerPrefs.GetInt(DebugBarPrefsPrefix + key);
        }

        public string GetPrefValue(string key, string defaultValue)
        {
            return !PlayerPrefs.HasKey(DebugBarPrefsPrefix + key) ? defaultValue : PlayerPrefs.GetString(DebugBarPrefsPrefix + key);
        }

        public void SetPrefValue(string key, float value)
        {
            // PlayerPrefs holds these writes in memory until it is saved, which Unity also does
            // when the application quits.
            PlayerPrefs.SetFloat(DebugBarPrefsPrefix + key, value);
        }

        public void SetPrefValue(string key, int value)
        {
            PlayerPrefs.SetInt(DebugBarPrefsPrefix + key, value);
        }

        public void SetPrefValue(string key, string value)
        {
            PlayerPrefs.SetString(DebugBarPrefsPrefix + key, value);
        }

        #endregion
    }
}
