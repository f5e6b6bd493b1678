/*
 * Turns a tilde-delimited text message from the native BLE plugin into a typed message.
 * ParseStringMessage splits the string on '~' and maps the first token to a BleMessageType through
 * TypeFromString. It keeps every remaining token, in order, as Content. The constructor is
 * private, so instances come only from that parser and Type is always one of the mapped values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Device.Ble
{
    public class BleBaseMessage
    {
        /// <summary>
        /// These are the wire names of the message types, and TypeFromString matches them exactly
        /// and case-sensitively. "HwInterfaceReleased" maps to HwInterfaceDeInitialized and
        /// "HwInterfaceLog" maps to Log.
        /// </summary>
        private const string HwInterfaceDeInitializedMessage = "HwInterfaceReleased";
        private const string HwInterfaceErrorMessage = "HwInterfaceError";
        private const string HwInterfaceLogMessage = "HwInterfaceLog";
        private const string ManagerStateUpdatedMessage = "ManagerStateUpdated";
        private const string PeripheralDiscoveredMessage = "PeripheralDiscovered";
        private const string PeripheralConnectedMessage = "PeripheralConnected";
        private const string PeripheralDisconnectedMessage = "PeripheralDisconnected";
        private const string ServicesDiscoveredMessage = "ServicesDiscovered";
        private const string CharacteristicsDiscoveredMessage = "CharacteristicsDiscovered";
        private const string CharacteristicUpdatedMessage = "CharacteristicUpdated";
        private const string CharacteristicWroteMessage = "CharacteristicWrote";
        private const string CharacteristicNotificationEnabledMessage = "CharacteristicNotificationEnabled";
        
        public BleMessageType Type { get; }

        public IReadOnlyList<string> Content { get; }

        private BleBaseMessage(BleMessageType type, IEnumerable<string> content)
        {
            Type = type;
            // Materializing the list here evaluates the lazy Skip sequence from the parser once,
            // so the message holds its own snapshot of the tokens.
            Content = content.ToList();
        }

        public static BleBaseMessage ParseStringMessage(string message)
        {
            // Both null and empty input are rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException(nameof(message));
            }

            //1. message contains type at first and array of content (parsed by ~) on rest of data if type is not null
            var splittedByType = message.Split('~');

            if (splittedByType.Length == 0)
            {
                throw new ArgumentException("Ble message from native plugin can not be parsed - $" + message);
            }

            //2. parse type of message 
            var messageType = TypeFromString(splittedByType[0]);

            if (messageType != BleMessageType.HwInterfaceDeInitialized && splittedByType.Length < 1)
            {
                throw new ArgumentException(
                    "Invalid native plugin message. Message has to contain some content data - $" + message);
            }

            // Skip(1) drops the type token, so Content holds only the payload tokens.
            return new BleBaseMessage(messageType, splittedByType.Skip(1));
        }

        private static BleMessageType TypeFromString(string messageTypeStr)
        {
            switch (messageTypeStr)
            {
                case HwInterfaceLogMessage:
                    return BleMessageType.Log;

                case ManagerStateUpdatedMessage:
                    return BleMessageType.ManagerStateUpdated;

                case PeripheralDiscoveredMessage:
                    return BleMessageType.PeripheralDiscovered;

                case PeripheralConnectedMessage:
                    return BleMessageType.PeripheralConnected;

                case PeripheralDisconnectedMessage:
                    return BleMessageType.PeripheralDisconnected;

                case ServicesDiscoveredMessage:
                    return BleMessageType.ServicesDiscovered;

                case CharacteristicsDiscoveredMessage:
                    return BleMessageType.CharacteristicsDiscovered;

                case CharacteristicUpdatedMessage:
                    return BleMessageType.CharacteristicUpdated;

                case CharacteristicWroteMessage:
                    return BleMessageType.CharacteristicWrote;

                case HwInterfaceDeInitializedMessage:
                    return BleMessageType.HwInterfaceDeInitialized;

                case HwInterfaceErrorMessage:
                    return BleMessageType.HwInterfaceError;

                case CharacteristicNotificationEnabledMessage:
                    return BleMessageType.CharacteristicNotificationEnabled;

                // Any string not listed above ends up here, including one that differs only in
                // case or has extra whitespace.
                default:
                    throw new ArgumentOutOfRangeException(nameof(messageTypeStr), messageTypeStr,
                        "message type string can not be mapped to any known message type");
            }
        }
    }
}
