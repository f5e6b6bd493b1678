using Sydenor.Backend.Device.Ant.BikePower;
using Sydenor.Backend.Device.Ant.Cadence;
using Sydenor.Backend.Device.Ant.FitnessEquipment;
using Sydenor.Backend.Device.Ant.HeartRate;
using Sydenor.Backend.Device.Ant.Speed;
using Sydenor.Backend.Device.Ant.StrideSpeedAndDistance;

namespace Sydenor.Backend.Device.Ant
{
    /// <summary>
    /// A utility to simplify constructing correct data pages that request data
    /// from the ANT+ device.
    /// </summary>
    public static class RequestPageDataFactory
    {
        /// <summary>
        /// Value of byte 7 in a Request Data Page.
        /// </summary>
        public enum RequestCommandType : byte
        {
            DataPage = 0x01,
            AntFsSession = 0x02,
            DataPageFromSlave = 0x03,
            DataPageSet = 0x04
        };

        /// <summary>
        /// Create a byte array that can be passsed to AntChannel.Send in
        /// order to request a data page from the ANT+ device.
        ///
        /// For more information, see Request Data Page (0x46).
        ///     Section 7.1.3.1 of the ANT Message Protocol and Usage Document.
        /// </summary>
        public static byte[] RequestPage(byte pageNumber, byte descriptor1 = 0xFF, byte descriptor2 = 0xFF,
            byte numTransmit = 2, bool replyInAck = false, RequestCommandType commandType = RequestCommandType.DataPage)
        {
            // Byte 5 packs the retry count in its low seven bits and the acknowledged-reply flag
            // in bit 7; numTransmit 2 with replyInAck gives 0x82. Counts above 127 lose their high
            // bit.
            return new byte[]
            {
                70, //0. Message ID = Request Data Page (0x46)
                0xFF, //1. Instant of Session Request.
                0xFF, //2. Reserved Field and Descriptors. Left all free.
                descriptor1, //3. Data Type Descriptor #1. By default: free.
                descriptor2, //4. Data Type Descriptor #2. By default: free.
                (byte) ((numTransmit & 0x7F) | (replyInAck ? 0x80 : 0x00)), //5. Requested Transmission Response
                pageNumber, //6. Requested Page Number
                (byte) commandType //7. Requested Command Type
            };
        }

        /// <summary>
        /// Constructs a data page that can be used with the above method to
        /// request a BikePower page.
        /// </summary>
        public static byte[] RequestPage(BikePowerPage page)
        {
            return RequestPageDataFactory.RequestPage((byte) page, commandType: RequestCommandType.DataPage);
        }

        /// <summary>
        /// Constructs a data page that can be used with the above method to
        /// request a Cadence page.
        /// </summary>
        public static byte[] RequestPage(CadencePage page)
        {
            return RequestPageDataFactory.RequestPage((byte) page, commandType: RequestCommandType.DataPage);
        }

        /// <summary>
        /// Constructs a data page that can be used with the above method to
        /// request a FitnessEquipment page.
        /// </summary>
        public static byte[] RequestPage(FePage page)
        {
            return RequestPageDataFactory.RequestPage((byte) page, commandType: RequestCommandType.DataPage);
        }

        /// <summary>
        /// Constructs a data page that can be used with the above method to
        /// request a HeartRate page.
        /// </summary>
        public static byte[] RequestPage(HeartRatePage page)
        {
            return RequestPageDataFactory.RequestPage((byte) page, commandType: RequestCommandType.DataPage);
        }

        /// <summary>
        /// Constructs a data page that can be used with the above method to
        /// request a Speed page.
        /// </summary>
        public static byte[] RequestPage(SpeedPage page)
        {
            return RequestPageDataFactory.RequestPage((byte) page, commandType: RequestCommandType.DataPage);
        }

        /// <summary>
        /// Manual zero calibration takes no parameters, so all six trailing bytes are 0xFF.
        /// </summary>
        public static byte[] RequestBikePowerManualZeroCalibration()
        {
            return new byte[]
            {
                0x01, //	Command: Calibration (0x01)
                0xAA, //	Sub-Command: Request Manual Zero Calibration (0xAA)
                0xFF, //	Reserved Fields: x6
                0xFF, 0xFF, 0xFF, 0xFF, 0xFF
            };
        }

        /// <summary>
        /// Byte 2 switches auto zero on (1) or off (0); the rest is reserved as 0xFF.
        /// </summary>
        public static byte[] RequestBikePowerAutoZeroCalibration(bool autoZero)
        {
            return new byte[]
            {
                0x01, //	Command: Calibration (0x01)
                0xAB, //	Sub-Command: Auto Zero Configuration (0xAB)
                (byte) (autoZero ? 0x01 : 0x00), // Enable: (0x01){Turn On} (0x00){Turn Off}
                0xFF, //	Reserved Fields: x5
                0xFF, 0xFF, 0xFF, 0xFF
            };
        }

        public static byte[] RequestPage(SdmPage page)
        {
            return RequestPageDataFactory.RequestPage((byte) page, commandType: RequestCommandType.DataPage);
        }
    }
}
