/*
 * Checks the bytes the BLE services read from and write to a trainer: FTMS indoor bike data,
 * control point responses, the target power packet, a gear command sent over a fake link, and
 * packet encryption. Byte arrays are written as space-separated hex and parsed by Hex. TrainerLink
 * stands in for the hardware interface. It grants every subscription at once, keeps each write,
 * and its Send raises the read event as if the trainer had sent a notification. The encryption
 * tests pair key providers and check the counter prefix, the packet length, and that only the same
 * key agreement and an untampered packet decrypt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Org.BouncyCastle.Crypto;
using PeldaRia.Utils.Units;
using Sydenor.Backend.Device.Ble;
using CycleOpsService = Sydenor.Backend.Device.Ble.CycleOps.CycleOpsService;
using ProductType = Sydenor.Backend.Device.Ble.CycleOps.ProductType;
using Sydenor.Backend.Device.Ble.Ftms;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.WahooFtnp.Model;
using Sydenor.Backend.Device.WahooFtnp.Tcp;
using Sydenor.Backend.Device.Ble.Zwift.Crypto;
using Sydenor.Backend.Device.Commands;
using Xunit;

namespace Sydenor.Tests.Backend.Devices
{
    /// <summary>
    /// What the BLE services read from and write to a trainer: FTMS bike data and control point, a CycleOps gear,
    /// and the Zwift protocol's packet encryption.
    /// </summary>
    public class BleTests
    {
        /// <summary>
        /// Turns text such as "05 FA 00" into bytes, one byte per space-separated pair. A doubled
        /// or trailing space leaves an empty piece, which would throw.
        /// </summary>
        private static byte[] Hex(string hex) => hex.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();

        // A trainer link that enables every notification, keeps what is written and passes on what the trainer sends.
        private sealed class TrainerLink : IBleHwInterface
        {
            public readonly List<byte[]> Written = new List<byte[]>();
            public BleState BleState => default;
            public bool IsDisposed => false;
            /// <summary>
            /// The events the tests never raise get empty accessors, so handlers added to them are
            /// simply dropped.
            /// </summary>
            public event BluetoothStateChangedCallback BluetoothStateChangedEvent { add { } remove { } }
            public event HwInterfaceErrorCallback HwInterfaceErrorEvent { add { } remove { } }
            public event PeripheralDisconnectedCallback PeripheralDisconnectedEvent { add { } remove { } }
            public event CharacteristicReadCallback CharacteristicReadEvent;
            public event CharacteristicWroteCallback CharacteristicWroteEvent { add { } remove { } }
            /// <summary>
            /// Plays the trainer's side: raises the read event with the given bytes as a successful
            /// response.
            /// </summary>
            public void Send(BleCharacteristicInfo characteristic, byte[] data) =>
                CharacteristicReadEvent?.Invoke(this, characteristic, new BleResponse<byte[]> { IsSuccess = true, Data = data });
            public void ScanForPeripheralsWithServices(List<Guid> serviceUuid, PeripheralDiscoveredCallback callback) { }
            public void StopScan() { }
            public BlePeripheralInfo GetPeripheral(string address) => null;
            public void ConnectPeripheral(BlePeripheralInfo peripheral, PeripheralConnectedCallback callback) { }
            public void DisconnectPeripheral(BlePeripheralInfo peripheral, PeripheralDisconnectedCallback callback) { }
            public void ReleasePeripheral(BlePeripheralInfo peripheral) { }
            public void DiscoverServices(BlePeripheralInfo peripheral, ServicesDiscoveredCallback callback) { }
            public void DiscoverCharacteristic(BleServiceInfo service, CharacteristicsDiscoveredCallback callback) { }
            public void ReadCharacteristic(BleCharacteristicInfo characteristic, CharacteristicReadCallback callback) { }
            /// <summary>
            /// Keeps every written packet in order and reports each write as accepted.
            /// </summary>
            public bool WriteCharacteristic(BleCharacteristicInfo characteristic, byte[] data, BleCharacteristicWriteType writeType, CharacteristicWroteCallback callback)
            {
                Written.Add(data);
                return true;
            }
            /// <summary>
            /// Confirms each subscription synchronously, inside the call, with a successful
            /// response.
            /// </summary>
            public void SubscribeCharacteristic(BleCharacteristicInfo characteristic, CharacteristicNotificationEnabledCallback callback) =>
                callback(this, characteristic, new BleResponse { IsSuccess = true });
            public void Dispose() { }
        }

        [Fact]
        public void IndoorBikeDataGivesSpeedCadenceAndPower()
        {
            // Flags 0x0044: speed (bit 0 clear), instant cadence, instant power.
            var value = new IndoorBikeDataValue(Hex("44 00 C4 09 B4 00 FA 00"), Unit.Meter);

            // Speed comes out in metres per second, so the expected 25 km/h is divided by 3.6.
            Assert.Equal(25.0 / 3.6, value.InstantSpeed.Value, 6);
            Assert.Equal(90.0, value.InstantCadence);
            Assert.Equal(250, value.InstantPower);
            Assert.Null(value.HeartRate);
        }

        [Theory]
        // More data set: no speed; average speed and cadence, distance, resistance and energy skipped.
        [InlineData("7B 03 10 00 20 00 01 02 03 05 00 2C 01 09 00 01 00 02 8C", null, 300, 140)]
        [InlineData("01 00", null, null, null)]
        public void IndoorBikeDataSkipsTheFieldsItDoesNotRead(string data, double? speed, int? power, int? heartRate)
        {
            var value = new IndoorBikeDataValue(Hex(data), Unit.Kilometer);

            Assert.Equal(speed, value.InstantSpeed);
            Assert.Equal(power, value.InstantPower);
            Assert.Equal(heartRate, value.HeartRate);
        }

        [Theory]
        [InlineData("44")]
        [InlineData("44 00 C4 09 B4 00")]
        public void ShortIndoorBikeDataIsRefused(string data)
        {
            Assert.Throws<ArgumentException>(() => new IndoorBikeDataValue(Hex(data), Unit.Meter));
        }

        /// <summary>
        /// The rows cover four responses. A successful target-power response echoes the power. The
        /// same response without the echo gives a null Power. A request-control response reports a
        /// failure. A simulation-parameter response with trailing bytes maps to UnexpectedResult.
        /// </summary>
        [Theory]
        [InlineData("80 05 01 FA 00", ControlPointOpCode.TargetPower, CommandResponseCode.Success, (short)250)]
        [InlineData("80 05 01", ControlPointOpCode.TargetPower, CommandResponseCode.Success, null)]
        [InlineData("80 00 05", ControlPointOpCode.RequestControl, CommandResponseCode.OperationFailed, null)]
        [InlineData("80 11 09 01 02 03 04 05 06", ControlPointOpCode.IndoorBikeSimulationParameter, CommandResponseCode.UnexpectedResult, null)]
        public void ControlPointResponsesGiveTheRequestTheResultAndTheEchoedPower(string data, ControlPointOpCode request, CommandResponseCode result, short? power)
        {
            var value = new ControlPointValue(Hex(data));

            Assert.Equal(request, value.RequestCode);
            Assert.Equal(result, value.ToDeviceCommandResponseCode());
            Assert.Equal(power, value.Power);
        }

        [Fact]
        public void AControlPointIndicationThatIsNoResponseIsRefused()
        {
            // A packet that is not a response indication must throw rather than be read.
            Assert.Throws<ArgumentException>(() => new ControlPointValue(Hex("05 FA 00")));
        }

        [Fact]
        public void TargetPowerIsWrittenAsOpCodeAndSignedWatts()
        {
            // The op code is followed by the signed watts, so 250 W makes a three-byte packet.
            Assert.Equal(Hex("05 FA 00"), FtmsFactory.SetPowerPacket(new PowerParams(250)));
        }

        [Fact]
        public void APhantomTrainerIsSentTheGearAndReportsIt()
        {
            var link = new TrainerLink();
            var service = new WftnpBleServiceInfo(BleApi.Services.CycleOps, new WftnpBlePeripheralInfo("127.0.0.1:36866", "Phantom"));
            var controlPoint = new WftnpBleCharacteristicInfo(BleApi.Characteristics.CycleOpsControlPoint, service, BleCharacteristicProperties.Write | BleCharacteristicProperties.Notify);
            var phantom = new CycleOpsService(service, null, link, (s, state) => { }, s => { }, ProductType.Phantom);
            // Hands the service its control point as the discovery result; TrainerLink confirms
            // the subscription at once.
            phantom.DiscoverCharacteristics(new BleResponse<List<BleCharacteristicInfo>> { IsSuccess = true, Data = new List<BleCharacteristicInfo> { controlPoint } });
            double? reported = null;

            // The callback stores the ratio the service reports for the gear command.
            Assert.True(phantom.SendCommand(CommandFactory.SetTargetGear(new TargetGearParameter(2.5), (status, ratio) => reported = ratio)));
            // Plays the trainer's notification in reply to the gear command.
            link.Send(controlPoint, Hex("01 00 02 10 FA 00 00 00 00 00"));

            // Exactly one packet must have been written; only its first four bytes are compared.
            Assert.Equal(Hex("02 10 FA 00"), link.Written.Single().Take(4));
            Assert.Equal(2.5, reported);
            Assert.Equal(2.5, phantom.CurrentGear);
        }

        [Fact]
        public void AnEncryptedPacketCarriesItsCounterAndDecryptsOnTheSameAgreementOnly()
        {
            // Sender and receiver both initialise from the app's key and the device's public key,
            // so they share an agreement. Other uses a third provider's public key, so its
            // agreement differs.
            var app = new LocalKeyProvider();
            var device = new LocalKeyProvider();
            var sender = new ZwiftCrypto(app);
            sender.Initialise(device.GetPublicKeyBytes());
            var receiver = new ZwiftCrypto(app);
            receiver.Initialise(device.GetPublicKeyBytes());
            var other = new ZwiftCrypto(app);
            other.Initialise(new LocalKeyProvider().GetPublicKeyBytes());
            var data = Hex("08 01 10 2A 18 FF 01");

            var first = sender.Encrypt(data);
            var second = sender.Encrypt(data);

            // Each packet starts with a 4-byte counter that begins at zero for the sender and goes
            // up by one per packet.
            Assert.Equal(Hex("00 00 00 00"), first.Take(4));
            Assert.Equal(Hex("00 00 00 01"), second.Take(4));
            // After the counter come as many bytes as the data has, plus four more: 4 + 7 + 4 = 15
            // here.
            Assert.Equal(4 + data.Length + 4, first.Length);
            // The same data encrypts to different bytes under successive counters.
            Assert.NotEqual(first.Skip(4), second.Skip(4));
            Assert.Equal(data, receiver.Decrypt(first.Take(4).ToArray(), first.Skip(4).ToArray()));
            // With a different agreement, BouncyCastle's InvalidCipherTextException is thrown
            // instead of wrong data being returned.
            Assert.Throws<InvalidCipherTextException>(() => other.Decrypt(first.Take(4).ToArray(), first.Skip(4).ToArray()));
        }

        [Theory]
        [InlineData(4)]
        [InlineData(10)]
        public void ATamperedPacketIsRefused(int index)
        {
            var app = new LocalKeyProvider();
            var crypto = new ZwiftCrypto(app);
            // The same instance that encrypts also decrypts, so only the flipped bit can make
            // decryption fail.
            crypto.Initialise(new LocalKeyProvider().GetPublicKeyBytes());
            var packet = crypto.Encrypt(Hex("08 01 10 2A 18 FF 01"));

            packet[index] ^= 0x01;

            Assert.Throws<InvalidCipherTextException>(() => crypto.Decrypt(packet.Take(4).ToArray(), packet.Skip(4).ToArray()));
        }
    }
}
