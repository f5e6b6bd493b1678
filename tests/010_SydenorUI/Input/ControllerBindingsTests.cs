using Sydenor.UI;
using Sydenor.UI.Input;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Input
{
    /// <summary>
    /// The keyboard, gamepad and HID bindings the InputController sets up on its UI map when it
    /// wakes, read back as the rebinding scan reads them.
    /// </summary>
    [Collection("EngineLoop")]
    public class ControllerBindingsTests
    {
        [Theory]
        [InlineData("<Gamepad>/buttonEast", RemoteControlUiAction.Back)]
        [InlineData("<Keyboard>/escape", RemoteControlUiAction.Back)]
        [InlineData("<Gamepad>/buttonSouth", RemoteControlUiAction.Select)]
        [InlineData("<Gamepad>/leftTrigger", RemoteControlUiAction.PauseResume)]
        [InlineData("<Keyboard>/p", RemoteControlUiAction.PauseResume)]
        // Directions are parts of the Navigate action, told apart by their part name.
        [InlineData("<Gamepad>/dpad/left", RemoteControlUiAction.NavigateLeft)]
        [InlineData("<HID>/hat/down", RemoteControlUiAction.NavigateDown)]
        [InlineData("<HID>/button3", RemoteControlUiAction.None)]
        public void AControllerButtonMapsToItsUiAction(string path, RemoteControlUiAction action)
        {
            EngineLoop.RunFrame();
            UIRig.UseDefaultServices();
            HidRemoteControlConfiguration.ResetAllBindings();
            var input = new GameObject("Input");
            try
            {
                input.AddComponent<InputController>();

                Assert.Equal(action, HidRemoteControlConfiguration.GetActionFromPath(path));
            }
            finally
            {
                Object.DestroyImmediate(input);
            }
        }

        // A rebind, then resetting the gamepad to its defaults, leaves each default action bound.
        [Fact]
        public void ResettingAGamepadKeepsSelectAndPauseBound()
        {
            EngineLoop.RunFrame();
            UIRig.UseDefaultServices();
            HidRemoteControlConfiguration.ResetAllBindings();
            var input = new GameObject("Input");
            try
            {
                input.AddComponent<InputController>();
                HidRemoteControlConfiguration.AddDeviceConfiguration(HidDeviceType.Gamepad, "pad1");
                HidRemoteControlConfiguration.UpdateBindingFromInputSystem("<Gamepad>/leftStickButton", "<Gamepad>/rightShoulder", RemoteControlUiAction.Kudos, "pad1");

                HidRemoteControlConfiguration.ResetDevice(HidDeviceType.Gamepad, "pad1");

                Assert.Equal(RemoteControlUiAction.Select, HidRemoteControlConfiguration.GetActionFromPath("<Gamepad>/buttonSouth", "pad1"));
                Assert.False(HidRemoteControlConfiguration.IsUnboundPath(HidRemoteControlConfiguration.GetBindingData(HidDeviceType.Gamepad, RemoteControlUiAction.Select, "pad1").Path));
                Assert.False(HidRemoteControlConfiguration.IsUnboundPath(HidRemoteControlConfiguration.GetBindingData(HidDeviceType.Gamepad, RemoteControlUiAction.PauseResume, "pad1").Path));
            }
            finally
            {
                // The device's saved bindings would otherwise be loaded by the next run's rigs.
                HidRemoteControlConfiguration.ResetAllBindings();
                Object.DestroyImmediate(input);
            }
        }
    }
}
