/*
 * Round-trips each message type through MPNetSerializer. Each message is written with its type
 * tag; the type is then read back and a fresh instance of the same class is filled from the body.
 * The test then checks that every byte was consumed and that writing the copy gives the same
 * bytes, so no equality is needed on the message classes. A separate test checks that runtime
 * values, including a NaN cadence, survive reading.
 */
using System;
using System.Collections.Generic;
using LiteNetLib.Utils;
using MPCommon;
using MPCommon.Messages;
using Xunit;

namespace Sydenor.Tests.Multiplayer
{
    public class MessageSerializationTests
    {
        /// <summary>
        /// There is one case per message type, with fields set to non-default values so that a
        /// field not written or read back changes the bytes. The same rider is used in both
        /// RiderInfo and RidersInfo.
        /// </summary>
        public static IEnumerable<object[]> Messages()
        {
            var rider = new RiderInfo
            {
                PeerId = 3, FirebaseUid = "uid-3", Username = "anna", Firstname = "Anna", Lastname = "Berg",
                Gender = RiderGender.Female, Color = new MPColor(10, 20, 30), Weight = 61.5f, Ftp = 240,
                AvatarUrl = "https://127.0.0.1/a.png", CountryCode = "SE", Team = "T", CareerLevelIndex = 4,
                AvatarInfo = new RiderAvatarInfo { PresetId = "p1", Parts = { new RiderAvatarPartInfo { Id = "h", Category = "hair", Color = "red" } } },
                RealityLevel = 75, TrainerType = TrainerType.Smart, RideMode = MpRideMode.Race, BanReason = MpBanReason.Banned
            };
            yield return new object[] { MessageType.RiderInfo, new RiderInfoMessage { Rider = rider } };

            var riders = new RidersInfoMessage();
            riders.Riders.Add(rider);
            yield return new object[] { MessageType.RidersInfo, riders };

            var runtime = new RidersRuntimeDataMessage();
            runtime.RidersData.Add(new RiderRuntimeData { Id = 3, Time = 125000, Distance = 1234.5f, Speed = 9.75f, Power = 250, Cadence = 88, Status = RiderStatus.Running });
            // The second entry leaves most fields at their defaults and marks its cadence unknown
            // with NaN.
            runtime.RidersData.Add(new RiderRuntimeData { Id = 4, Cadence = float.NaN, Status = RiderStatus.Paused });
            yield return new object[] { MessageType.RidersRuntimeData, runtime };

            var splits = new SplitResultsMessage { Index = 2 };
            splits.Results.Add(new SplitResult { PeerId = 3, Time = 3_600_123 });
            yield return new object[] { MessageType.SplitResults, splits };

            var request = new RidersInfoRequestMessage();
            request.AddRiderId(5);
            request.AddRiderId(6);
            yield return new object[] { MessageType.RidersInfoRequest, request };

            // The room id carries a new Guid on each run. Both serializations happen within one
            // run, so the byte comparison still holds.
            yield return new object[] { MessageType.ConnectRequest, new ConnectRequestMessage
            {
                ProtocolVersion = Config.ProtocolVersion, AppId = "app", RoomId = RoomId.RoomForEvent(Guid.NewGuid(), 42),
                WatchMode = true, SessionId = "s", EventStartTimeUtcTicks = 638000000000000000
            } };
            yield return new object[] { MessageType.ConnectRefused, new ConnectRefusedMessage { Reason = ConnectRefusedReason.Redirect, Data = "127.0.0.1:5000" } };
        }

        [Theory]
        [MemberData(nameof(Messages))]
        public void Message_written_and_read_back_writes_the_same_bytes(MessageType type, IMPNetSerializable message)
        {
            var serializer = new MPNetSerializer();
            var written = serializer.Serialize(type, message, Config.ProtocolVersion).CopyData();

            var reader = new NetDataReader(written);
            Assert.Equal(type, serializer.DeserializeType(reader));
            // Activator needs each message class to have a public parameterless constructor.
            var copy = (IMPNetSerializable)Activator.CreateInstance(message.GetType());
            serializer.DeserializeBody(reader, copy, Config.ProtocolVersion);

            // The body read must use up exactly the bytes written, with none left over.
            Assert.True(reader.EndOfData);
            // Writing the copy with the same protocol version must give exactly the same bytes.
            Assert.Equal(written, serializer.Serialize(type, copy, Config.ProtocolVersion).CopyData());
        }

        [Fact]
        public void Runtime_data_keeps_its_values_and_an_unknown_cadence()
        {
            var serializer = new MPNetSerializer();
            var msg = new RidersRuntimeDataMessage();
            msg.RidersData.Add(new RiderRuntimeData { Id = 9, Time = -5000, Distance = 10.25f, Speed = 7.5f, Power = 321, Cadence = float.NaN, Status = RiderStatus.Finished });

            var reader = new NetDataReader(serializer.Serialize(MessageType.RidersRuntimeData, msg, Config.ProtocolVersion).CopyData());
            serializer.DeserializeType(reader);
            // Assert.Single also checks that exactly one entry was read back.
            var data = Assert.Single(serializer.DeserializeBody<RidersRuntimeDataMessage>(reader).RidersData);

            // A negative time of -5000 must come back unchanged, along with the fractional
            // distance and speed.
            Assert.Equal((9, -5000, 10.25f, 7.5f, 321f, RiderStatus.Finished), (data.Id, data.Time, data.Distance, data.Speed, data.Power, data.Status));
            Assert.True(float.IsNaN(data.Cadence));
        }
    }
}
