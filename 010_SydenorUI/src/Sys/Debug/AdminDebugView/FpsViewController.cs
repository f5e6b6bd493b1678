/*
 * Drives the FpsView on the same object. Each frame it refreshes the frame-rate text from the
 * shared FpsCounter and sets the border. While a performance test mode is active the border pulses
 * red; otherwise it is cleared. The test flag is read from local settings in Awake and replaced
 * whenever Handle receives a settings-changed message.
 */
using Caliburn.Micro;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Performance;
using Sydenor.Backend.Route.PerformanceTest;
using UnityEngine;

namespace Sydenor.UI.Sys.Debug.AdminDebugView
{
    public class FpsViewController : ViewController,
        IHandle<UserSettingsLocalChangedMessage>
    {
        FpsCounter fpsCounter;
        FpsView view;
        bool isPerformanceTestActive;

        protected override void Awake()
        {
            base.Awake();
            view = GetComponent<FpsView>();

            var userSettingsManager = IoC.Get<IUserSettingsManager>();
            isPerformanceTestActive = IsPerformanceTestActive(userSettingsManager?.GetLocalSettings());
        }

        protected override void Start()
        {
            base.Start();
            // The counter is fetched in Start, so UpdateFps does nothing on frames before that.
            fpsCounter = FpsCounter.SharedInstance;
        }

        void Update()
        {
            UpdateFps();
            UpdateBorder();
        }

        void UpdateFps()
        {
            if (fpsCounter == null) return;

            // Refreshes only when the counter's frame index is a multiple of 10, so the digits
            // change slowly enough to read.
            if (fpsCounter.FrameIndex % 10 == 0)
            {
                view.SetFps(fpsCounter.Fps);
            }
        }

        void UpdateBorder()
        {
            if (isPerformanceTestActive)
            {
                // Pulsate the color of the border.
                float pulse = Mathf.PingPong(Time.time, 1);
                view.SetBorder(4, new Color(1, 0, 0, pulse));
            }
            else
            {
                // Runs every frame, so the border disappears on the first frame after the flag
                // clears.
                view.SetBorder(0, Color.clear);
            }
        }

        static bool IsPerformanceTestActive(UserSettingsDataLocal settings)
        {
            if (settings == null) return false;
            return settings.PerformanceTestMode != PerformanceTestMode.None;
        }

        void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage message)
        {
            isPerformanceTestActive = IsPerformanceTestActive(message?.Data);
        }
    }
}
