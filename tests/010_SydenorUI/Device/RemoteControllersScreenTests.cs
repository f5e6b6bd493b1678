/*
 * Pushes the controllers screen from its shipped UXML and reads the DeviceName labels under
 * DevicesContainer. It then adds a virtual gamepad through the Input System, runs a frame and
 * reads the labels again. Dispose removes the gamepad, when one was added, before disposing the
 * rig.
 */
using System;
using System.IO;
using System.Linq;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Device.RemoteControl;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Device
{
    /// <summary>
    /// The controllers panel from its shipped view, opened as the paired devices screen opens it.
    /// </summary>
    [Collection("EngineLoop")]
    public class RemoteControllersScreenTests : IDisposable
    {
        private readonly UIRig rig = new UIRig((typeof(RemoteControllersScreen),
            File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", nameof(RemoteControllersScreen) + ".uxml"))));

        /// <summary>
        /// This stays null unless the test reached AddDevice, which is why Dispose checks it.
        /// </summary>
        private Gamepad gamepad;

        public void Dispose()
        {
            if (gamepad != null)
                InputSystem.RemoveDevice(gamepad);
            rig.Dispose();
        }

        [Fact]
        public void AGamepadPluggedInIsListed()
        {
            var screen = Screens.Create<RemoteControllersScreen>();
            Screens.Push(screen);
            UIRig.Frames();
            var names = screen.RootVisualElement.Q("DevicesContainer").Query<Label>("DeviceName").ToList().Select(l => l.text);
            Assert.DoesNotContain("Gamepad", names);

            gamepad = InputSystem.AddDevice<Gamepad>();
            UIRig.Frames();

            // The labels are queried again after the frame instead of reusing the earlier query's
            // result.
            names = screen.RootVisualElement.Q("DevicesContainer").Query<Label>("DeviceName").ToList().Select(l => l.text);
            Assert.Contains("Gamepad", names);
            Assert.Equal(DisplayStyle.None, screen.RootVisualElement.Q("EmptyState").resolvedStyle.display);
        }
    }
}
