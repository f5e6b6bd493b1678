/*
 * Drives the ANT+ adapter against the simulated stick. ConnectTrainer reports one USB stick and
 * installs a fresh aggregator through IoC. It starts a scan and broadcasts one trainer page, so
 * the adapter publishes exactly one discovery, which is then turned into a device. Unplug must
 * follow each connect, because the stick interface is process-wide. The remaining tests call the
 * page reader, the power averaging and the packet builder directly. The collection attribute keeps
 * these tests from running alongside others that share the engine loop.
 */
using System.Collections.Generic;
using ANT_Managed_Library;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Ant;
using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Ant.FitnessEquipment;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Messages;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.Backend.Devices
{
    /// <summary>
    /// The ANT+ adapter on the stand-in stick: a trainer in range is scanned, created and read.
    /// </summary>
    [Collection("EngineLoop")]
    public class AntTests
    {
        /// <summary>
        /// The device number and type every broadcast carries; a channel only hears pages whose id
        /// matches these.
        /// </summary>
        private const ushort TrainerNumber = 4321;
        private const byte FitnessEquipment = 17;

        private sealed class Discovered : IHandle<DeviceDiscoveredMessage>
        {
            /// <summary>
            /// Filled by the aggregator whenever the adapter publishes a discovery.
            /// </summary>
            public readonly List<DeviceInfo> Devices = new List<DeviceInfo>();
            public void Handle(DeviceDiscoveredMessage message) => Devices.Add(message.DeviceInfo);
        }

        // The trainer broadcasts a page; every open channel whose id matches hears it.
        private static void Broadcast(params byte[] page)
        {
            for (int i = 0; i < ANT_Device.Current.getNumChannels(); i++)
                ANT_Device.Current.getChannel(i).Broadcast(TrainerNumber, FitnessEquipment, 5, page);
        }

        // Specific trainer data (page 0x19): event count, cadence, accumulated power, 12-bit instant power.
        private static byte[] TrainerPage(byte events, byte cadence, ushort accumulated, ushort instant = 250) =>
            new byte[] { 0x19, events, cadence, (byte)accumulated, (byte)(accumulated >> 8), (byte)instant, (byte)(instant >> 8), 0x30 };

        private static BaseDevice ConnectTrainer(out AntDeviceAdapter adapter, out List<DeviceInfo> discovered)
        {
            EngineLoop.RunFrame();
            var aggregator = new EventAggregator();
            var handler = new Discovered();
            aggregator.Subscribe(handler);
            // Points IoC at this test's aggregator so the adapter publishes into the handler
            // above; each call replaces whatever an earlier test set.
            IoC.GetInstance = (type, key) => type == typeof(IEventAggregator) ? aggregator : null;
            // Reports one stick so StartScan finds hardware; Unplug sets it back to zero.
            ANT_Common.DetectedUSBDevices = 1;
            adapter = new AntDeviceAdapter(DeviceEnvironment.GetInstance(), new CommandTransformerFactory());
            Assert.True(adapter.StartScan());
            // TrainerPage(1, 80, 100) gives 19-01-50-64-00-FA-00-30: event count 1, cadence 80,
            // accumulated 100 as 64-00 and the default instant power 250 as FA-00.
            Broadcast(TrainerPage(1, 80, 100));
            discovered = handler.Devices;
            // Null when nothing or more than one device was discovered; the caller's Assert.Single
            // then reports the count.
            return discovered.Count == 1 ? adapter.CreateDevice(discovered[0]) : null;
        }

        // Disposing the adapter disposes the process-wide stick interface, so the next test starts afresh.
        private static void Unplug(AntDeviceAdapter adapter)
        {
            // The adapter can still be null if ConnectTrainer threw before assigning it.
            adapter?.Dispose();
            ANT_Common.DetectedUSBDevices = 0;
        }

        [Fact]
        public void AScannedTrainerIsPublishedAndItsPagesGiveCadenceAndPower()
        {
            // Starts as null so the finally block works even if connecting throws early.
            AntDeviceAdapter adapter = null;
            try
            {
                var device = ConnectTrainer(out adapter, out var discovered);

                Assert.Equal(ConnectionInterface.ANT, Assert.Single(discovered).Interface);
                Assert.IsType<FecDevice>(device);
                // Same event count as the discovery page, so only the cadence changes.
                Broadcast(TrainerPage(1, 85, 100));
                Broadcast(TrainerPage(3, 90, 600));

                // The last page wins for cadence. Between the pages the event count rises 1 to 3
                // and accumulated power 100 to 600, an average of 500 / 2 = 250 W, which matches
                // the instant power.
                Assert.Equal(90, device.CurrentValue(SydenorAttribute.Cadence).Value);
                Assert.Equal(250, device.CurrentValue(SydenorAttribute.Power).Value);
            }
            finally
            {
                Unplug(adapter);
            }
        }

        // Runs frames until the condition holds, so the write callbacks queued on the loop get to run.
        private static void FramesUntil(System.Func<bool> condition)
        {
            // At most 300 frames with 10 ms pauses; if the condition never holds it returns
            // quietly and the caller's assert fails.
            for (int i = 0; i < 300 && !condition(); i++)
            {
                System.Threading.Thread.Sleep(10);
                EngineLoop.RunFrame();
            }
        }

        [Fact]
        public void TheSameSlopeIsSentAgainAfterATargetPower()
        {
            AntDeviceAdapter adapter = null;
            try
            {
                var device = ConnectTrainer(out adapter, out _);
                var sent = new List<byte>();
                for (int i = 0; i < ANT_Device.Current.getNumChannels(); i++)
                    ANT_Device.Current.getChannel(i).AcknowledgedDataHandler = page => { sent.Add(page[0]); return true; };
                // The capabilities page: target power and simulation.
                Broadcast(0x36, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x07);
                // Only after the capabilities page is the device reported connected.
                Assert.Equal(DeviceConnectionStatus.Connected, device.ConnectionStatus);

                // Sends a command and runs frames until it completes; whether it succeeded.
                bool Send(CommandType type, object parameters)
                {
                    // Stays null until the completion callback runs, so a command that never
                    // finishes makes Send return false.
                    bool? success = null;
                    Assert.True(device.SendCommand(new Command(type, parameters, (status, _) => success = status.IsSuccess)));
                    FramesUntil(() => success != null);
                    return success == true;
                }

                var slope = new SimModeParameters(0.05, 0.51);
                Assert.True(Send(CommandType.SetSimParameters, slope));
                Assert.True(Send(CommandType.SetTargetPower, 200));
                // Only pages sent after this count are checked, so the first slope command's pages
                // do not count.
                int before = sent.Count;
                Assert.True(Send(CommandType.SetSimParameters, slope));

                // The track resistance page takes the trainer out of ERG.
                Assert.Contains((byte)0x33, sent.GetRange(before, sent.Count - before));
            }
            finally
            {
                Unplug(adapter);
            }
        }

        [Fact]
        public void AveragePowerComesFromTheCountersAndAPageWithoutPowerIsSkipped()
        {
            // Keeps the previous counters. The first sample only primes them and returns false.
            var power = new AccumulatedPowerComputation();

            Assert.False(power.Process(new AccumulatedPower(250, 65000)));
            // Both counters wrap: events 250 to 4 is 10 events, and power 65000 to 1464 is 2000
            // across the 65536 wrap; 2000 / 10 gives 200 W.
            Assert.True(power.Process(new AccumulatedPower(4, 1464)));
            Assert.Equal(200, power.Power);
            // A trainer page with power 0xFFF carries no counters.
            Assert.False(power.Process(null));
            // The null page did not clear the counters. From (4, 1464) to (6, 2064), 600 over 2
            // events gives 300 W.
            Assert.True(power.Process(new AccumulatedPower(6, 2064)));
            Assert.Equal(300, power.Power);
        }

        [Theory]
        [InlineData(250, 90, 250, 90)]
        [InlineData(0xFFF, 90, null, 90)]
        [InlineData(1000, 0xFF, 1000, null)]
        public void TheTrainerPageReadsTwelveBitPowerAndMarksNoValues(int rawPower, int rawCadence, int? power, int? cadence)
        {
            // Event count 7 and accumulated power 4000 are fixed; only the raw power and cadence
            // vary.
            var page = new BikeTrainerFePageValue(TrainerPage(7, (byte)rawCadence, 4000, (ushort)rawPower));

            // 0xFFF in the power field reads as no power and 0xFF as no cadence; accumulated power
            // is present exactly when instant power is.
            Assert.Equal(power, page.InstantPower);
            Assert.Equal(cadence, (int?)page.Cadence);
            Assert.Equal(power != null, page.AccumulatedPower != null);
        }

        [Fact]
        public void AnotherPageIsRefusedByTheTrainerPageReader()
        {
            // Page number 0x10 is not the trainer page 0x19, so the reader throws.
            Assert.Throws<System.ArgumentException>(() => new BikeTrainerFePageValue(new byte[] { 0x10, 0, 0, 0, 0, 0, 0, 0 }));
        }

        [Theory]
        [InlineData(250, "31-FF-FF-FF-FF-FF-E8-03")]
        [InlineData(5000, "31-FF-FF-FF-FF-FF-80-3E")]
        [InlineData(-20, "31-FF-FF-FF-FF-FF-00-00")]
        public void TargetPowerIsSentInQuarterWattsClampedToTheTrainerRange(int watts, string packet)
        {
            // The value is watts times four, little-endian in the last two bytes. 250 W gives 1000
            // = E8-03, and 5000 W is capped to 16000 = 80-3E, that is 4000 W. -20 W becomes 00-00.
            Assert.Equal(packet, System.BitConverter.ToString(FeFactory.SetPowerPacket(new PowerParams(watts))));
        }
    }
}
