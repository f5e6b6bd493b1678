/*
 * Adds a start button to the shared warm-up overlay. Init stores the start callback, passes the
 * remaining arguments to the base Init and then rescans. LoadViews wires the start and leave
 * buttons to close the overlay and then run their callbacks. Navigation defaults to the start
 * button and links it with the ride chat widgets.
 */
using System;
using JetBrains.Annotations;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.User;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WarmUp
{
    public sealed class WarmUpOverlayScreen : BaseWarmUpOverlayScreen
    {
        /// <summary>
        /// Null until Init sets it; the start click reads the value current at click time and
        /// passes it to CloseAnd.
        /// </summary>
        [CanBeNull] private Action startAction;
        private Button startButton;

        public void Init(RouteTraining training, WarmupTraining warmup, Action start, Action leave,
            Action openSettings,
            RouteTrainingScreen trainingScreen, Action shiftGearPlus, Action shiftGearMinus,
            RideChatController chatController, IUserSettingsManager settingsManager, bool tutorialMode)
        {
            startAction = start;
            Init(training, warmup, leave, openSettings, trainingScreen, shiftGearPlus, shiftGearMinus, chatController, settingsManager,
                tutorialMode);
            ReScan();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            startButton = root.AssertQ<Button>("StartButton");
            var leaveButton = root.AssertQ<Button>("LeaveButton");
            startButton.Clicked(() => CloseAnd(startAction));
            leaveButton.Clicked(() => CloseAnd(leaveAction));
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);
            navigation.Default = startButton;
            // Each chat widget nests its navigation between the start button and the other widget.
            // A call is skipped when its widget is absent.
            rideChatWidget?.AutoNestedNavigation(navigation, startButton, rideChatButtonWidget);
            rideChatButtonWidget?.AutoNestedNavigation(navigation, rideChatWidget, startButton);
        }
    }
}
