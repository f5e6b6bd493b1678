using System;
using System.Linq;
using NLog;
using PeldaRia.Logging;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Composers;

namespace Sydenor.UI.UIToolkit
{
    /// <summary>
    /// Holds UI Toolkit assets (screen and dialog prefabs in our case) used for the given application.
    /// It also handles the setup of UI Document component with panel settings and source prefab acquired from this manager's screen prefab list by screen class name.
    /// Screen prefab list also handles overlay screens - such as modals, local loaders and toasts - which should be always be shown above any full screen.
    /// </summary>
    public class UitkScreensManager : MonoBehaviour
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        [SerializeField] private PanelSettings panelSettings;

        /// <summary>
        /// Screen prefabs will be listed in this array. They will be addressed by screen class type.
        /// </summary>
        [SerializeField] private UitkScreen[] screenPrefabs;

        [SerializeField] private VisualTreeAsset modalBackgroundAsset;

        [SerializeField] private VisualTreeAsset fullScreenLoadingAsset;

        [SerializeField] private VisualTreeAsset[] dialogAssets;

        [SerializeField] private UitkComposer[] composers;

        /// <summary>
        /// Tooltips
        /// </summary>
        [SerializeField] private VisualTreeAsset defaultTooltip;
        public static UitkScreensManager Instance { get; set; }   // see: https://answers.unity.com/questions/1131818/singleton-awake-versus-get.html

        /// <summary>
        /// These static accessors throw a NullReferenceException if used before Awake has set
        /// Instance.
        /// </summary>
        public static VisualTreeAsset ModalBackgroundAsset => Instance.modalBackgroundAsset;
        public static VisualTreeAsset FullScreenLoadingAsset => Instance.fullScreenLoadingAsset;
        public static VisualTreeAsset DefaultTooltip => Instance.defaultTooltip;

        [SerializeField] private VisualTreeAsset toast;
        public static VisualTreeAsset Toast => Instance.toast;

        [SerializeField] private VisualTreeAsset toastContainer;
        public static VisualTreeAsset ToastContainer => Instance.toastContainer;

        public PanelSettings PanelSettings => panelSettings;

        /// <summary>
        /// Panel settings and UXML assets of the world-space documents (rider labels, banners), which
        /// are addressed by script class name.
        /// </summary>
        [SerializeField] private PanelSettings worldSpacePanelSettings;

        [SerializeField] private VisualTreeAsset[] worldSpaceAssets;

        public PanelSettings WorldSpacePanelSettings => worldSpacePanelSettings;

        private void Awake()
        {
            // A second manager throws instead of replacing Instance, so the static asset accessors
            // always read from the first one.
            if (Instance != null)
            {
                throw new InvalidOperationException("Creating more than one instance of UitkScreensManager singleton is not allowed.");
            }

            Instance = this;
        }


        public event Action UpdateEvent;
        private void Update()
        {
            UpdateEvent?.Invoke(); // notifies any subscribed
        }

        public UIDocument InitScreenUI(UitkScreen screen, VisualTreeAsset sourceAsset)
        {
            if (sourceAsset == null)
            {
                throw new Exception($"Screen asset is not assigned for {GetType().Name}!");
            }

            // Each screen gets its own copy of the panel settings, so scaling applied to one
            // screen does not change the shared asset or other screens.
            var screenPanelSettings = Instantiate(panelSettings);
            // The asset name is used here because the error message above only names the manager
            // type, not the screen.
            screenPanelSettings.name = sourceAsset.name + "-PanelSettings";

            var scaling = Scaler.GetScalingFor(screen);
            Scaler.ApplyScaling(screenPanelSettings, scaling);

            var uiDocument = screen.gameObject.AddComponent<UIDocument>();
            uiDocument.panelSettings = screenPanelSettings;
            uiDocument.visualTreeAsset = sourceAsset;

            return uiDocument;
        }

        public T InstantiateScreen<T>() where T : UitkScreen
        {
            // Screens are matched by exact runtime type, so a subclass does not match its base
            // class prefab and the first matching entry wins.
            var screenPrefab = screenPrefabs.FirstOrDefault(s => s.GetType() == typeof(T));
            if (screenPrefab == null)
            {
                throw new ArgumentOutOfRangeException($"Screen {typeof(T).Name} is not defined.");
            }

            var screenObject = Instantiate(screenPrefab, transform) as T;
            // The "(Clone)" suffix is removed, which keeps the name Awake stores for crash reports
            // equal to the prefab name.
            screenObject.name = screenObject.name.Replace("(Clone)", "");

            return screenObject;
        }

        public VisualTreeAsset GetDialogAsset<T>() where T : UitkDialog
        {
            // Dialog assets are matched by asset name against the dialog class name, so renaming
            // either one breaks the lookup.
            var source = dialogAssets.FirstOrDefault(d => d.name == typeof(T).Name);

            if (source == null)
            {
                throw new ArgumentOutOfRangeException($"Dialog {typeof(T).Name} is not defined.");
            }

            return source;
        }

        public VisualTreeAsset GetWorldSpaceAsset(Type scriptType)
        {
            var source = worldSpaceAssets.FirstOrDefault(a => a.name == scriptType.Name);

            if (source == null)
            {
                throw new ArgumentOutOfRangeException($"World space asset {scriptType.Name} is not defined.");
            }

            return source;
        }

        public T InstantiateComposer<T>() where T : UitkComposer
        {
            var composerPrefab = composers.FirstOrDefault(s => s.GetType() == typeof(T));
            if (composerPrefab == null)
            {
                throw new ArgumentOutOfRangeException($"Composer {typeof(T).Name} is not defined.");
            }

            // This throws if no GameObject named "UI" exists in the scene.
            var uiTransform = GameObject.Find("UI").transform;// UI Manager is parent of these composers
            var instance = Instantiate(composerPrefab, uiTransform) as T;
            // CloseAction is assigned before Init so that Init can already close and destroy the
            // composer.
            instance.CloseAction = () => { Destroy(instance.gameObject); };
            instance.Init();

            return instance;
        }
        public bool CheckScreenPrefab(Type screenType)
        {
            return screenPrefabs.Any(s => s.GetType() == screenType);
        }
    }
}
