/*
 * Shows or hides a group of debug overlays for frame rate, graphics quality, player state and
 * frame timing. The overlays are created as children of this object's RectTransform and placed in
 * a row near the top-left. Visibility is read from the local user settings in Awake and afterwards
 * follows UserSettingsLocalChangedMessage events received on the UI thread. Every Update pushes
 * the current flag to the child views. Layout runs in Awake and whenever the rect dimensions
 * change. It also runs once on the next Update after a settings change or a size change reported
 * by the player view sets needsLayout.
 */
using Caliburn.Micro;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Sys.GraphicQuality;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.UI.Controller;
using Sydenor.Backend.Route.PerformanceTest;
using UnityEngine;

namespace Sydenor.UI.Sys.Debug.AdminDebugView
{
    public class AdminDebugViewController : MonoBehaviourWithLog,
        IHandle<UserSettingsLocalChangedMessage>
    {
        RectTransform rectTransform;

        FpsView fpsView;
        GraphicsQualityView qraphicsQualityView;
        SXPlayerDebugView sxPlayerView;
        FrameTimingView frameTimingView;

        BuildConfig buildConfig;
        IEventAggregator messenger;

        bool isVisible;
        /// <summary>
        /// Set by the settings handler and by the player view's SizeChanged callback, then consumed
        /// and cleared in UpdateViews, so these triggers cause at most one relayout per frame.
        /// </summary>
        bool needsLayout;
        
        protected float Width => rectTransform.rect.size.x;
        protected float Height => rectTransform.rect.size.y;

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            fpsView = UIRect.Create<FpsView>(transform);
            qraphicsQualityView = UIRect.Create<GraphicsQualityView>(transform);

            sxPlayerView = UIRect.Create<SXPlayerDebugView>(transform);
            sxPlayerView.SizeChanged = () => { needsLayout = true; };

            frameTimingView = UIRect.Create<FrameTimingView>(transform);
            
            buildConfig = BuildConfig.GetInstance();
            messenger = IoC.Get<IEventAggregator>();

            var userSettingsManager = IoC.Get<IUserSettingsManager>();
            // A missing settings manager or missing local settings leaves the overlays hidden.
            isVisible = ShouldBeVisible(userSettingsManager?.GetLocalSettings());

            UpdateViews();
            LayoutAdminDebugView();
        }

        void Start()
        {
            // Subscribes in Start, after Awake has fetched the aggregator; OnDestroy unsubscribes
            // to match, and a null aggregator leaves the initial visibility in place.
            messenger?.SubscribeBeginOnUIThread(this);
        }

        void OnDestroy()
        {
            messenger?.Unsubscribe(this);
        }

        void Update()
        {
            UpdateViews();
        }

        void UpdateViews()
        {
            fpsView.Active = isVisible;
            qraphicsQualityView.Active = isVisible;

            if (frameTimingView != null)
            {
                frameTimingView.Active = isVisible;
            }

            // Checked every frame, so the player view appears and disappears with the controller's
            // player without needing an event.
            sxPlayerView.Active = isVisible && sxPlayerView.Controller.GetAvrPlayer() != null;

            if (needsLayout)
            {
                LayoutAdminDebugView();
                needsLayout = false;
            }
        }

        void OnRectTransformDimensionsChange()
        {
            LayoutAdminDebugView();
        }

        void LayoutAdminDebugView()
        {
            float left = 150f;
            // Debug builds start the row 35 units down instead of 10.
            float top = buildConfig.IsDebug ? 35 : 10;

            fpsView.Left = left;
            fpsView.Top = top;
            
            qraphicsQualityView.Left = left;
            // Stacks the quality view 4 units below the FPS view; with top 10 and an FPS height of
            // 30 it lands at 44.
            qraphicsQualityView.Top = fpsView.Top + fpsView.Height + 4;

            // The next column starts 10 units right of the FPS view; a frame timing view, when
            // present, takes that slot and pushes the player view further right.
            left = fpsView.Right + 10;
            
            if (frameTimingView != null)
            {
                frameTimingView.Left = left;
                frameTimingView.Top = top;
                left = frameTimingView.Right + 10;
            }
            
            sxPlayerView.Left = left;
            sxPlayerView.Top = top;
        }
        
        static bool ShouldBeVisible(UserSettingsDataLocal settings)
        {
            if (settings == null) return false;
            // Visible when debug views are switched on or any performance test mode other than
            // None is set.
            return settings.ShowDebugViews || settings.PerformanceTestMode != PerformanceTestMode.None;
        }
        
        void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage message)
        {
            bool visible = ShouldBeVisible(message?.Data);
            // An unchanged visibility returns early so no relayout is requested.
            if (isVisible == visible) return;

            isVisible = visible;
            needsLayout = true;
        }
    }
}
