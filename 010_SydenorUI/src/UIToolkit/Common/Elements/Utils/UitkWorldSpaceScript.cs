/*
 * Creates and drives a world-space UIDocument for a MonoBehaviour subclass. Awake adds and
 * configures the document, left disabled, so later enable events bind only after DocumentEnabled
 * is set true. BindRoot attaches the document's root, reapplies the stored display flag and alpha,
 * runs the subclass Bind hook and, for IHandle implementers, subscribes to the event aggregator.
 * UnbindRoot undoes this. Update forwards to OnUpdate and the sparse updater only while a root is
 * bound.
 */
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.User;
using PeldaRia.Logging;
using PeldaRia.Utils.Units;
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
    public abstract class UitkWorldSpaceScript : MonoBehaviour, IUitkScript
    {
        /// <summary>
        /// Runs functions registered through RegisterUpdateFunc at their own intervals, driven from
        /// Update, so they run only while Root is bound.
        /// </summary>
        private readonly IUitkScript.SparseUpdateHelper sparseUpdater = new();

        protected UitkWorldSpaceScript() { }

        public VisualElement Root { get; private set; }
        private UIDocument uiDocument;

        private ILogger log;
        protected ILogger Log => log ?? (log = SydenorLogger.GetLogger(this));

        private string scriptIdClassName;

        /// <summary>
        /// A unit system being used on the screen, generally set on start, so readonly during the screen's lifecycle
        /// If changed, the screen will be reloaded
        /// </summary>
        protected UnitSystem UnitSystem { get; private set; }

        protected IEventAggregator messenger;

        /// <summary>
        /// Kept apart from Root so a SetDisplay call made while unbound is applied by the next
        /// BindRoot.
        /// </summary>
        private bool display = true;
        public bool DocumentEnabled
        {
            get => uiDocument.enabled;
            // Enabling rebinds, but BindRoot also needs this component active and enabled,
            // otherwise nothing is bound.
            set
            {
                uiDocument.enabled = value;
                if (value)
                {
                    BindRoot();
                }
                else
                {
                    UnbindRoot();
                }
            }
        }

        private float alpha = 1f;
        public float Alpha { 
            get => alpha; 
            set { 
                // The value is stored even while Root is null, and BindRoot applies it later.
                if(Mathf.Approximately(alpha, value)) return;
                alpha = value;
                if (Root is not null)
                {
                    Root.style.opacity = value;
                }
            }
        }

        protected virtual void Awake()
        {
            // A subclass named HealthBar, for example, gets "script--HealthBar" on its root.
            scriptIdClassName = $"script--{GetType().Name}";

            // Outside play mode UnitSystem stays default and messenger stays null.
            if (Application.isPlaying)
            {
                UnitSystem = IoC.Get<IUserProfileManager>()?.GetUser()?.UnitSystem ?? default;
                messenger = IoC.Get<IEventAggregator>();
            }

            uiDocument = gameObject.AddComponent<UIDocument>();
            // Because the document starts disabled, the BindRoot call in OnEnable finds no active
            // document and returns; binding waits for DocumentEnabled = true.
            uiDocument.enabled = false;
            uiDocument.panelSettings = UitkScreensManager.Instance.WorldSpacePanelSettings;
            uiDocument.visualTreeAsset = UitkScreensManager.Instance.GetWorldSpaceAsset(GetType());
            uiDocument.pivot = Pivot.BottomCenter;
            uiDocument.worldSpaceSizeMode = UIDocument.WorldSpaceSizeMode.Dynamic;

            // Runs after the defaults above, so subclasses can override any of them.
            ConfigureDocument(uiDocument);
        }

        protected virtual void OnEnable()
        {
            BindRoot();
        }

        protected virtual void OnDisable()
        {
            UnbindRoot();
        }

        private void Update()
        {
            if (Root is null)
            {
                return;
            }

            OnUpdate();
            sparseUpdater.Update();
        }

        public void SetDisplay(bool value)
        {
            if(display == value)
                return;
            display = value;
            Root?.SetDisplay(value);
        }

        public bool GetDisplay() => display;

        public void ReScan()
        {
            if (Root is null)
            {
                return;
            }
            UitkScreen.AutomaticTranslation(Root);
            UitkScreen.ProtectTextElements(Root);
        }

        protected static T Create<T>(Transform parent, string name, int layer) where T : UitkWorldSpaceScript
        {
            // worldPositionStays false keeps the new object's local transform relative to parent;
            // AddComponent runs the subclass's Awake right away on an active object.
            var gameObject = new GameObject(name) { layer = layer };
            gameObject.transform.SetParent(parent, false);
            return gameObject.AddComponent<T>();
        }

        protected virtual void ConfigureDocument(UIDocument document) { }

        protected virtual void Bind() { }
        protected virtual void Unbind() { }
        protected virtual void OnUpdate() { }

        protected void RegisterUpdateFunc(Action func, TimeSpan updateInterval)
        {
            sparseUpdater.Register((float)updateInterval.TotalSeconds, func);
        }
        protected void UnRegisterUpdateFunc(Action func)
        {
            sparseUpdater.Unregister(func);
        }
        protected void ClearRegisteredUpdateFuncs()
        {
            sparseUpdater.Clear();
        }

        private void BindRoot()
        {
            var el = uiDocument.isActiveAndEnabled ? uiDocument.rootVisualElement : null;
            // Returning on the same root keeps Bind from running twice for one root.
            if (el is null || el == Root)
            {
                return;
            }
            // Unbinds any previous root first, so the subclass sees Unbind before the next Bind.
            UnbindRoot();

            Root = el;
            Root.userData = this;
            Root.AddToClassList(scriptIdClassName);
            Root.SetDisplay(display);
            Root.style.opacity = alpha;
            Bind();
            ReScan();

            if (this is IHandle)
            {
                // Fetched here as well because Awake skips it outside play mode.
                if (messenger is null)
                {
                    messenger = IoC.Get<IEventAggregator>();
                }
                messenger?.SubscribeBeginOnUIThread(this);
            }
        }

        private void UnbindRoot()
        {
            if (Root is null)
            {
                return;
            }
            // Root is cleared only after Unbind, so the subclass hook can still reach the old
            // root.
            messenger?.Unsubscribe(this);
            Unbind();
            Root = null;
        }
    }
}
