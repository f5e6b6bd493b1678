/*
 * Builds the personal records screen from its shipped markup, pushes it onto the screen stack and
 * presses its continue button. It then checks the call that reached the companion app's state
 * provider and that the screen has left the stack. xUnit makes a new instance for each test, so
 * the rig is created with the instance and disposed after each test.
 */
using System;
using System.IO;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.PersonalRecords;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.ActivitySummary
{
    /// <summary>
    /// The personal records screen from its shipped view, shown after a ride, with the companion
    /// app's state.
    /// </summary>
    [Collection("EngineLoop")]
    public class PersonalRecordsScreenTests : IDisposable
    {
        /// <summary>
        /// The rig is given the screen type paired with its view's markup, read from the views
        /// folder, so the test drives the markup that ships.
        /// </summary>
        private readonly UIRig rig = new UIRig((typeof(PersonalRecordsScreen),
            File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(PersonalRecordsScreen) + ".uxml"))));

        public void Dispose() => rig.Dispose();

        [Fact]
        public void TheContinueButtonTellsTheCompanionThatTheRecordsDialogClosed()
        {
            AppTrainingSessionDialogType? closed = null;
            // The fake answers only the named method: it records the first argument as the dialog
            // type and returns null. Because closed starts as null, the equality check fails if
            // the call never comes.
            rig.Services[typeof(ISignalRAppStateProvider)] = Fake.Of<ISignalRAppStateProvider>(
                ("CloseTrainingSessionDialog", a => { closed = (AppTrainingSessionDialogType)a[0]; return null; }));
            var screen = UitkScreensManager.Instance.InstantiateScreen<PersonalRecordsScreen>();
            Screens.Push(screen);
            UIRig.Frames(2);

            // A pooled navigation submit event activates the button as a keyboard or controller
            // press would, and the using block returns the event to the pool.
            using (var submit = NavigationSubmitEvent.GetPooled())
                screen.RootVisualElement.Q<Button>("ContinueButton").SendEvent(submit);

            Assert.Equal(AppTrainingSessionDialogType.PersonalRecordDialog, closed);
            // Pressing continue must also take the screen off the stack, so the stack no longer
            // finds it.
            Assert.Null(rig.Stack.GetScreen<PersonalRecordsScreen>());
        }
    }
}
