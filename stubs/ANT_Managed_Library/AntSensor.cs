// The ANT+ stick stand-in's own (no library's API): a sensor in range of the stick, as the devices file
// (DevicesFile) describes it. Each message period (4 Hz) the stick hears its next page, formatted as its
// ANT+ device profile says; a page asked for with the common Request Data Page (0x46) goes out as many
// times as asked, ahead of the usual pages; other acknowledged pages go to the profile (Control). Every
// page is acknowledged, as the radio acknowledges what it receives.
using System;
using System.Collections.Generic;

namespace ANT_Managed_Library
{
    internal abstract class AntSensor
    {
        public const double MessagePeriod = 0.25;

        private const byte RequestDataPage = 0x46;
        private const byte ManufacturerIdentification = 0x50;
        private const byte ProductInformation = 0x51;

        private readonly Queue<byte> requested = new Queue<byte>();
        private int messages;

        protected AntSensor(DevicesFile.AntSensorEntry entry, byte deviceType, byte transmissionType)
        {
            Entry = entry;
            DeviceType = deviceType;
            TransmissionType = transmissionType;
        }

        public ushort DeviceNumber => Entry.DeviceNumber;

        public byte DeviceType { get; }

        public byte TransmissionType { get; }

        protected DevicesFile.AntSensorEntry Entry { get; }

        // The sensor of a file entry; an unknown type is reported and gives none.
        public static AntSensor Create(DevicesFile.AntSensorEntry entry)
        {
            switch (entry.Type)
            {
                case "trainer": return new AntTrainer(entry);
                case "power": return new AntPowerMeter(entry);
                case "heartRate": return new AntHeartRateMonitor(entry);
                case "speedCadence": return new AntSpeedCadenceSensor(entry);
                default:
                    Console.Error.WriteLine($"Unknown ANT+ sensor type '{entry.Type}' in {DevicesFile.FilePath}");
                    return null;
            }
        }

        // The next message period: the sensor's values move on and it sends a page.
        internal byte[] NextPage()
        {
            lock (requested)
            {
                Advance(MessagePeriod);
                messages++;
                while (requested.Count > 0)
                {
                    byte[] page = Page(requested.Dequeue());
                    if (page != null)
                        return page;
                }

                return DataPage(messages);
            }
        }

        internal bool Acknowledge(byte[] page)
        {
            lock (requested)
            {
                if (page[0] == RequestDataPage)
                {
                    // Byte 5: the number of transmissions in its low seven bits; byte 6: the page.
                    for (int i = Math.Max(page[5] & 0x7F, 1); i > 0; i--)
                        requested.Enqueue(page[6]);
                }
                else
                {
                    Control(page);
                }
            }

            return true;
        }

        // Asks for a page the sensor makes itself (a calibration response) to go out twice.
        protected void Answer(byte pageNumber)
        {
            requested.Enqueue(pageNumber);
            requested.Enqueue(pageNumber);
        }

        protected abstract void Advance(double seconds);

        // The message-th page of the profile's broadcast pattern.
        protected abstract byte[] DataPage(int message);

        // A page by its number, or null when the sensor has no such page.
        protected virtual byte[] Page(byte number)
        {
            switch (number)
            {
                // Hardware revision 1, then manufacturer and model number.
                case ManufacturerIdentification:
                    return new byte[] { ManufacturerIdentification, 0xFF, 0xFF, 1, Low(Entry.Manufacturer), High(Entry.Manufacturer), Low(Entry.Model), High(Entry.Model) };
                // Software revision 1.0 (no supplemental), serial number: the device number.
                case ProductInformation:
                    return new byte[] { ProductInformation, 0xFF, 0xFF, 10, Low(DeviceNumber), High(DeviceNumber), 0, 0 };
                default:
                    return null;
            }
        }

        protected virtual void Control(byte[] page)
        {
        }

        // The common pages, interleaved every 64 messages as the profiles ask.
        protected byte[] CommonPage(int message)
        {
            switch (message % 64)
            {
                case 62: return Page(ManufacturerIdentification);
                case 63: return Page(ProductInformation);
                default: return null;
            }
        }

        // Counts events at a rate (per second) over one step that ends at time; a new whole event moves
        // the last event time to the moment it happened.
        protected static void Count(ref double count, ref double lastEventTime, double time, double rate, double seconds)
        {
            double before = Math.Floor(count);
            count += rate * seconds;
            if (Math.Floor(count) > before)
                lastEventTime = time - (count - Math.Floor(count)) / rate;
        }

        // A time in 1/1024 s, as event times go on air (rolling over every 64 s).
        protected static ushort EventTime(double seconds) => (ushort)((long)Math.Round(seconds * 1024) & 0xFFFF);

        protected static byte Low(int value) => (byte)value;

        protected static byte High(int value) => (byte)(value >> 8);

        protected static byte ToByte(double value) => (byte)Math.Max(0, Math.Min(254, Math.Round(value)));
    }
}
