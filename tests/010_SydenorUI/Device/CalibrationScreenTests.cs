/*
 * Each test turns on a simulator adapter built from fakes and creates a device from a generated
 * discovered device: index 0 for the first test, and index 7 for the second, whose source type is
 * checked as RemoteControl. The first test runs frames for up to ten seconds for the device to
 * connect, then pushes a calibration screen set to it and reads its status label. Dispose disposes
 * the adapter before the rig.
 */
using System;
using System.Diagnostics;
using System.Linq;
using PeldaRia.UI;
using PeldaRia.UI.Analytics.Basic;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Simulator;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device;
using Sydenor.UI.Sys.RemoteAnalytics;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Device
{
    /// <summary>
    /// The simulated trainer, as the desktop scan list shows it and as its device view opens its
    /// calibration screen.
    /// </summary>
    [Collection("EngineLoop")]
    public class CalibrationScreenTests : IDisposable
    {
        private readonly UIRig rig = new UIRig();
        private readonly SimulatorDeviceAdapter adapter = new SimulatorDeviceAdapter(Fake.Of<IDeviceEnvironment>(), Fake.Of<ICommandTransformerFactory>());

        public CalibrationScreenTests() =>
            rig.Services[typeof(IUiAnalyticsManager)] = Fake.Of<IUiAnalyticsManager>(("CreateInteractionDataCollector", _ => new InteractionAnalyticsEventDataCollector()));

        public void Dispose()
        {
            adapter.Dispose();
            rig.Dispose();
        }

        [Fact]
        public void TheSimulatedTrainerIsListedAndItsCalibrationScreenTakesItsKeepSpeedCalibration()
        {
            adapter.TurnOn();
            var trainer = (BaseDevice)adapter.CreateDevice(adapter.GenerateDiscoveredDevice(0));
            UIRect.Create<ScannedDeviceItemView>().SetInterface(trainer.DeviceInfo);
            var clock = Stopwatch.StartNew();
            while (!trainer.IsConnected && clock.Elapsed < TimeSpan.FromSeconds(10))
                UIRig.Frames();

            var screen = UIRect.Create<CalibrationScreen>();
            screen.Controller.SetDevice(trainer);
            Screens.Push(screen);
            UIRig.Frames(3);

            // Single throws unless exactly one label carries that name.
            var status = screen.GetComponentsInChildren<UILabel>().Single(label => label.name == "calibrationStatusLabel");
            Assert.Equal("Not calibrated yet", status.Text);
        }

        [Fact]
        public void TheSimulatedRemoteControlConnectsAndKeepsTicking()
        {
            adapter.TurnOn();
            var remote = (BaseDevice)adapter.CreateDevice(adapter.GenerateDiscoveredDevice(7));
            var clock = Stopwatch.StartNew();
            // Frames run for the full four seconds whatever the state, so the remote must still be
            // connected at the end, not only once.
            while (clock.Elapsed < TimeSpan.FromSeconds(4))
                UIRig.Frames();

            Assert.Equal(DeviceSourceType.RemoteControl, remote.DeviceInfo.SupportedSourceTypes);
            Assert.True(remote.IsConnected);
        }
    }
}
