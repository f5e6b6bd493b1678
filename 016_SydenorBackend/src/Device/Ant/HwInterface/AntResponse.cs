/*
 * Wraps one message received from an ANT adapter: its channel, receipt time, message id and raw
 * content bytes. It pulls fields out of the content on request. The response-event accessors first
 * check that the id is a response event. The payload, channel-id and RSSI accessors branch on
 * whether the content is extended (13 or more bytes). An extended message is either the legacy
 * kind, which puts the channel id before the payload, or the flagged kind, which puts a flag byte
 * at index 9 that says which trailing fields follow. The channel-id and RSSI accessors turn any
 * failure into null.
 */
using System;
using System.Linq;
using PeldaRia.Logging;
using PeldaRia.Utils;
using Sydenor.Backend.Settings;
using NLog;


namespace Sydenor.Backend.Device.Ant.HwInterface
{
    public class AntResponse
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Debug output needs both NLog's debug level and one of the two adapter debug settings.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && (AppConfig.Devices.DebugDeviceAdapter || AppConfig.Devices.DebugAntAdapter);
        private static bool Info => Log.IsInfoEnabled;

        public readonly byte AntChannel;
        public readonly DateTime TimeReceived;
        public readonly AntMessageId ResponseId;
        public readonly byte[] MessageContents;

        internal AntResponse(byte antChannel, DateTime timeReceived, byte responseId, byte[] messageContents)
        {
            AntChannel = antChannel;
            TimeReceived = timeReceived;
            ResponseId = (AntMessageId) responseId;
            MessageContents = messageContents;
        }

        public AntMessageId GetMessageId()
        {
            CheckResponseEvent();
            // In a response event, index 1 holds the id of the message being answered and index 2
            // holds the event code.
            return (AntMessageId) MessageContents[1];
        }

        public AntEventId GetChannelEventCode()
        {
            CheckResponseEvent();
            return (AntEventId) MessageContents[2];
        }

        public byte[] GetData()
        {
            if (IsExtended()) 
                return SplitExtMessage(ExtMsgParts.DataPayload);

            // A standard message is a channel byte followed by an 8-byte payload, so bytes 1 to 8
            // are returned.
            return MessageContents.Skip(1).Take(8).ToArray();
        }

        public AntChannelId GetDeviceIdFromExt()
        {
            try
            {
                byte[] id = SplitExtMessage(ExtMsgParts.DeviceId);
                // The device number is little-endian, so bytes 0x34, 0x12 give 0x1234. The top bit
                // of the device-type byte is masked off, so a type byte of 0xF8 becomes 0x78.
                return new AntChannelId((ushort) (id[0] + (id[1] << 8)), (byte) (id[2] & 0x7F), id[3]);
            }
            catch (Exception t)
            {
                if (Debug)
                    Log.Debug(t, "Unable to get Channel ID");
                
                // Any failure yields null: the message isn't extended, it isn't an extended kind,
                // or it carries no channel id. The failure is logged only when debug is on.
                return null;
            }
        }

        public Rssi? GetRssiFromExt()
        {
            try
            {
                byte[] rssiBytes = SplitExtMessage(ExtMsgParts.Rssi);
                // Only measurement type 0x20 is accepted. Anything else is thrown and caught below
                // as null.
                if (rssiBytes[0] != 0x20)
                    throw new Exception("Unable to interpret 0x" + rssiBytes.ToHexString() + " as valid RSSI");
                // The value byte is read as signed, so 0xC4 becomes -60.
                return new Rssi {MeasurementType = rssiBytes[0], Value = (sbyte) rssiBytes[1], Threshold = rssiBytes[2]};
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void CheckResponseEvent()
        {
            if (ResponseId != AntMessageId.ResponseEvent0X40)
                throw new Exception("Response is not a response event");
        }

        private bool IsExtended()
        {
            // A standard message is 9 bytes (channel plus payload). Any length of 13 or more is
            // treated as extended.
            return MessageContents.Length >= 13;
        }

        private byte[] SplitExtMessage(ExtMsgParts whichPart)
        {
            if (!IsExtended())
                throw new Exception("Response is not an extended message");
            
            switch (whichPart)
            {
                case ExtMsgParts.DataPayload:
                    if (IsLegacyExtendedMessage()) 
                        return MessageContents.Skip(5).Take(8).ToArray();
                    
                    if (IsFlaggedExtendedMessage()) 
                        return MessageContents.Skip(1).Take(8).ToArray();
                    
                    throw new Exception("Response is not an extended message");

                case ExtMsgParts.DeviceId:
                    if (IsLegacyExtendedMessage()) 
                        return MessageContents.Skip(1).Take(4).ToArray();
                    
                    if (IsFlaggedExtendedMessage())
                    {
                        var flags = (LibConfigFlags) MessageContents[9];
                        if (!flags.HasFlag(LibConfigFlags.MESG_OUT_INC_DEVICE_ID_0x80))
                            throw new Exception("Response does not contain a channel ID");
                        // The channel id directly follows the flag byte, at indexes 10 to 13.
                        return MessageContents.Skip(10).Take(4).ToArray();
                    }

                    throw new Exception("Response is not an extended message");

                case ExtMsgParts.Rssi:
                    if (IsLegacyExtendedMessage())
                        throw new Exception("Legacy response does not contain a RSSI");
                    
                    if (IsFlaggedExtendedMessage())
                    {
                        var flags = (LibConfigFlags) MessageContents[9];
                        if (!flags.HasFlag(LibConfigFlags.MESG_OUT_INC_RSSI_0x40))
                            throw new Exception("Response does not contain a RSSI");
                        
                        // The RSSI follows the channel id when both are flagged. It starts at
                        // index 14 then, or at index 10 when only the RSSI is flagged.
                        int offset = 10;
                        if (flags.HasFlag(LibConfigFlags.MESG_OUT_INC_DEVICE_ID_0x80))
                            offset += 4;
                        
                        // Take returns fewer bytes if the message is short. The resulting index
                        // error in GetRssiFromExt is caught and becomes null.
                        return MessageContents.Skip(offset).Take(3).ToArray();
                    }

                    throw new Exception("Response is not an extended message");

                default:
                    throw new Exception("Invalid extMsgPart");
            }
        }
        
        private bool IsLegacyExtendedMessage()
        {
            return ResponseId == AntMessageId.ExtBroadcastData0X5D ||
                   ResponseId == AntMessageId.ExtAcknowledgedData0X5E ||
                   ResponseId == AntMessageId.ExtBurstData0X5F;
        }

        private bool IsFlaggedExtendedMessage()
        {
            return ResponseId == AntMessageId.BroadcastData0X4E ||
                   ResponseId == AntMessageId.AcknowledgedData0X4F ||
                   ResponseId == AntMessageId.BurstData0X50;
        }
        
        private enum ExtMsgParts
        {
            DataPayload,
            DeviceId,
            Rssi
        }
    }
}
