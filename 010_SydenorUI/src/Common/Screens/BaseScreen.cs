/*
 * Common base for app screens. It owns a full-size dialog layer, an optional background image, an
 * FPS metric collector that ticks every frame, and a left safe-area offset that subclasses read
 * for layout. ShowDialog and HideDialog route dialogs through the layer, move controller
 * navigation between the screen and navigable dialogs, and raise DialogToggled. Awake subscribes
 * the screen to the shared input Cancel event and Close unsubscribes it, and OnEscape acts only
 * for the top screen of the stack.
 */
using System;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.ScreenSystem;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;
using PeldaRia.UI;
using PeldaRia.Utils.Performance;
using UnityEngine;

namespace Sydenor.UI.Common.Screens
{
    public class BaseScreen : UIScreen, IScreen, IAddressableAnalyticView
    {
        private const string BackgroundImagePath = "Images/Design3/background";

        public event Action Closed;
        public event Action DialogToggled;

        public virtual string DisplayName { get; set; } = string.Empty;
        
        private UIRawImage backgroundImage;
        private Design3DialogsView dialogsView;
        
        private IUserSettingsManager userSettingsManager;
        private IMetricDataCollector fpsMetricDataCollector;

        public bool HasActiveDialog => dialogsView != null && dialogsView.IsDialogActive;

        public bool IsOverlayScreen
        {
            get => Style == ScreenStyle.Overlay;
            set => Style = value ? ScreenStyle.Overlay : ScreenStyle.Normal;
        }

        public bool IsOnTop => ScreenSystem.Screens.TopScreen == this;

        protected float SafeAreaLeftOffset { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            // Replaces the empty default with the runtime type name, so each subclass shows its
            // own class name unless it sets one later.
            DisplayName = GetType().Name;

            userSettingsManager = Caliburn.Micro.IoC.Get<IUserSettingsManager>();
            
            // Falls back to a no-op collector when no metric manager is registered or it returns
            // null, so Update can tick the collector unconditionally.
            fpsMetricDataCollector = 
                Caliburn.Micro.IoC.Get<IMetricManager>()?.CreateFpsMetricCollector(FpsCounter.SharedInstance)
                ?? new DummyMetricDataCollector();
            
            var input = InputController.Instance;
            // Unsubscribed again in Close.
            input.Cancel += OnEscape;
        }

        protected override void Initialize()
        {
            base.Initialize();
            
            DialogsView.Active = false;

            dialogsView = Create<Design3DialogsView>(transform, "dialogsView");
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void Start()
        {
            UpdateSafeOffset();
            base.Start();
        }

        protected override void Update()
        {
            // Refreshed every frame because a rotation or a changed safe area can move the cutout.
            UpdateSafeOffset();
            base.Update();
            
            fpsMetricDataCollector.Update();
        }

        public override void OnEscape()
        {
            // Every screen subscribes to the same Cancel event, so without this check one press
            // would reach every screen on the stack.
            if (!IsOnTop)
                return;
            
            base.OnEscape();
        }

        public virtual bool NavigateToHome => false;

        public virtual bool AllowLegacyScaling => false;

        protected UserSettingsDataLocal UserSettingsLocal => userSettingsManager.GetLocalSettings();

        protected UserSettingsDataRemote UserSettingsRemote => userSettingsManager.GetRemoteSettings();

        public void ShowDialog(UIView dialog, Action completed = null)
        {
            dialogsView.ShowDialog(dialog, completed);
            TrySwitchToDialogNavigation(dialog);
            DialogToggled?.Invoke();
        }

        public override void HideDialog(UIView dialog, Action completed = null)
        {
            // Navigable dialogs took over navigation in ShowDialog, so hiding one hands navigation
            // back to the screen.
            var isNavigable = dialog is INavigableDialog;
            
            dialogsView.HideDialog(dialog, completed);

            if (isNavigable)
                UINavigationToggler.TryEnableScreenNavigation(this);
            
            DialogToggled?.Invoke();
        }
        
        public override void Close()
        {
            // Remove returns false when the screen is not on the screen stack, and the screen is
            // then destroyed directly; Closed fires in both cases.
            if (!ScreenSystem.Screens.Remove(this))
                Destroy(gameObject);
            
            Closed?.Invoke();
            
            var input = InputController.Instance;
            input.Cancel -= OnEscape;
        }

        #region Dialogs View

        protected void SetDialogsViewAsLastSibling() => dialogsView.SetAsLastSibling();

        #endregion
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The dialog layer covers the whole screen from its origin.
            dialogsView.Size = Size;
            dialogsView.Position = Vector2.zero;

            if (backgroundImage != null)
            {
                backgroundImage.Size = Size;
                backgroundImage.Position = Vector2.zero;
            }
        }

        protected virtual void CreateBackgroundImage()
        {
            backgroundImage = Create<UIRawImage>(transform, "backgroundImage");
            backgroundImage.Texture = Resources.Load<Texture>(BackgroundImagePath);
            // First sibling, so it draws behind every other child of the screen.
            backgroundImage.SetAsFirstSibling();
        }

        private void UpdateSafeOffset()
        {
            // Only a left cutout is turned into units: a relative offset of 0.044 on a width of
            // 1920 gives about 84.5.
            var offset = SafeAreaHelper.IsCutoutOnTheLeft ? SafeAreaHelper.GetRelativeLeftOffset() * Width : 0;
            // Changes under 2 units are ignored, so tiny fluctuations do not trigger a relayout
            // every frame.
            if (Mathf.Abs(SafeAreaLeftOffset - offset) < 2)
                return;

            SafeAreaLeftOffset = offset;
            NeedsLayoutChildren = true;
        }

        #region IAddressable

        /// <summary>
        /// A new descriptor is built on each access, keyed by the GameObject name and tagged as a
        /// screen.
        /// </summary>
        public virtual IAddressableViewAnalyticsData AnalyticPath =>
            new BasicAddressableViewAnalyticsData(name, AnalyticsComponentType.Screen);

        #endregion
        
        private void TrySwitchToDialogNavigation(UIView dialog)
        {
            // Screen navigation is turned off and the dialog layer's navigation on before the
            // dialog fills it, so input moves only among the dialog's elements.
            if (dialog is INavigableDialog navigableDialog)
            {
                UINavigationToggler.TryDisableScreenNavigation(this);
                dialogsView.DialogNavigation.enabled = true;
                navigableDialog.UpdateNavigation(dialogsView.DialogNavigation);
            }
        }
    }
}
