/*
 * Works out the app state from forced flags and from the top screen reported in TopScreenChanged
 * messages on the event aggregator. The state is recomputed on each GetCurrentState call rather
 * than stored.
 */
using System;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Dashboard;
using IScreen = Sydenor.UI.Common.ScreenSystem.IScreen;

namespace Sydenor.UI.Sys.StateMachine
{
    [UsedImplicitly]
    // idle means the app accepts the user does stuff with ui
    // busy on the other hand, means there is no screen in the navigation stack or one of the navigation stack screens is busy
    public class AppStateMachine : IHandle<TopScreenChanged>, IAppStateMachine
    {
        private IScreen currentTopScreen;
        private AppState screenDefaultState = AppState.Idle;

        /// <summary>
        /// Plain flags, not counters: one Ease call clears any number of earlier Force calls.
        /// </summary>
        private bool isForcedTraining = false;
        private bool isForcedBusy = false;

        public AppStateMachine(IEventAggregator messenger)
        {
            messenger.Subscribe(this);
        }

        public void ForceTraining()
        {
            isForcedTraining = true;
        }

        public void EaseTraining()
        {
            isForcedTraining = false;
        }

        public void ForceBusy()
        {
            isForcedBusy = true;
        }

        public void EaseBusy()
        {
            isForcedBusy = false;
        }

        /// <summary>
        /// Checks run in priority order: forced training, forced busy, no top screen, a
        /// non-dashboard top screen, then an open dialog on the top screen. For example, a
        /// dashboard top screen that has an open dialog gives Busy, and the same screen without a
        /// dialog gives Idle.
        /// </summary>
        public AppState GetCurrentState()
        {
            if (isForcedTraining) return AppState.InTraining;
            if (isForcedBusy) return AppState.Busy;

            if (currentTopScreen == null) return AppState.Busy;

            if (screenDefaultState != AppState.Idle) return screenDefaultState;

            if (currentTopScreen is BaseScreen { HasActiveDialog: true }) return AppState.Busy;
            if (currentTopScreen is UitkScreen { CurrentDialog: not null }) return AppState.Busy;

            return AppState.Idle;
        }

        public void Handle(TopScreenChanged message)
        {
            currentTopScreen = message.Screen;
            // Only DashboardContentScreen keeps the default at Idle; any other top screen makes
            // GetCurrentState return Busy.
            screenDefaultState = message.Screen is DashboardContentScreen ? AppState.Idle : AppState.Busy;
        }
    }
}
