/*
 * Constant GATT UUIDs for the BLE device layer, split into Services, Characteristics and
 * PnpVendorId. Entries of the form 0000xxxx-0000-1000-8000-00805F9B34FB are 16-bit assigned
 * numbers placed on the Bluetooth base UUID. The rest are full 128-bit vendor GUIDs, and in
 * several families a service and its characteristics share every group but the first. Values are
 * parsed into Guid when the type initializes, so matching is Guid equality and the letter case of
 * the hex text does not matter.
 */
using System;

namespace Sydenor.Backend.Device.Ble
{
    public static class BleApi
    {
        public static class Services
        {
            /// <summary>
            /// The first seven services are the standard battery, cycling speed and cadence,
            /// cycling power, device information, fitness machine, heart rate, and running speed
            /// and cadence services.
            /// </summary>
            public static Guid Battery = new Guid("0000180F-0000-1000-8000-00805F9B34FB");

            public static Guid Csc = new Guid("00001816-0000-1000-8000-00805F9B34FB");

            public static Guid CyclingPower = new Guid("00001818-0000-1000-8000-00805F9B34FB");

            public static Guid DeviceInfo = new Guid("0000180A-0000-1000-8000-00805F9B34FB");

            public static Guid FitnessMachine = new Guid("00001826-0000-1000-8000-00805F9B34FB");

            public static Guid HeartRate = new Guid("0000180D-0000-1000-8000-00805F9B34FB");

            public static Guid Rsc = new Guid("00001814-0000-1000-8000-00805F9B34FB");

            /// <summary>
            /// From here on the service GUIDs are vendor-defined, except ZwiftV2, which uses the
            /// base UUID form.
            /// </summary>
            public static Guid CycleOps = new Guid("C0F4013A-A837-4165-BAB9-654EF70747C6");

            /// <summary>
            /// GymConnect, GemFwUpdate and the Wahoo services differ only in the first group. Their
            /// characteristics keep the same tail but begin A026E0 instead of A026EE0.
            /// </summary>
            public static Guid GymConnect = new Guid("A026EE07-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid EliteTrainers = new Guid("347B0001-7635-408B-8918-8FF3949CE592");

            public static Guid StagesConfiguration = new Guid("0C46BEAF-9C22-48FF-AE0E-C6EAE1A2F4E5");

            /// <summary>
            /// Shares its last four groups with CycplusBc2. TacxFecRead and TacxFecWrite follow it
            /// as FEC2 and FEC3.
            /// </summary>
            public static Guid TacxFec = new Guid("6E40FEC1-B5A3-F393-E0A9-E50E24DCCA9E");

            public static Guid TechnoGymSt = new Guid("A913BFC0-929E-11E5-B928-0002A5D5C51B");

            public static Guid WattbikeAtom = new Guid("B4CC1223-BC02-4CAE-ADB9-1217AD2860D1");

            public static Guid WattbikeAtomX = new Guid("BABF1723-CEDB-444C-88C3-C672C7A59806");

            public static Guid WattbikeProton = new Guid("BF123223-CABB-4EA4-A48E-FF072837244B");

            /// <summary>
            /// ZwiftV1 is a 128-bit GUID, and ZwiftAsync, ZwiftRx and ZwiftTx count up from it in
            /// the first group. ZwiftV2 is a 16-bit number on the base UUID, so matching one never
            /// matches the other.
            /// </summary>
            public static Guid ZwiftV1 = new Guid("00000001-19CA-4651-86E5-FA29DCDD09D1");

            public static Guid ZwiftV2 = new Guid("0000FC82-0000-1000-8000-00805F9B34FB");

            public static Guid Bkool = new Guid("F03EEE01-4910-473C-BE46-960948C2F59C");

            /// <summary>
            /// Shares its name with Characteristics.GemFwUpdate but not its value, so the enclosing
            /// class decides which is meant.
            /// </summary>
            public static Guid GemFwUpdate = new Guid("A026EE01-0A7D-4AB3-97FA-F1500F9FEB8B");

            /// <summary>
            /// Cable1 and Cable1530 end in the same last group but differ elsewhere.
            /// </summary>
            public static Guid Cable1 = new Guid("4B480001-6E6F-7274-6870-6F6C65656E67");

            public static Guid Cable1530 = new Guid("00001530-1212-EFDE-1523-6F6C65656E67");

            public static Guid WahooStearingAndBreaking = new Guid("A026EE0D-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid Wahoo3 = new Guid("A026EE03-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid Wahoo6 = new Guid("A026EE06-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid WahooB = new Guid("A026EE0B-0A7D-4AB3-97FA-F1500F9FEB8B");

            /// <summary>
            /// Service for the TacxTraining characteristics, which share its tail and count up from
            /// FE031000.
            /// </summary>
            public static Guid TaxcTrainingService = new Guid("FE031000-17D0-470A-8798-4AD3E1C1F35B");

            /// <summary>
            /// Same tail as TacxFec.
            /// </summary>
            public static Guid CycplusBc2 = new Guid("6E400001-B5A3-F393-E0A9-E50E24DCCA9E");

            /// <summary>
            /// Service for the three Norrator characteristics at the end of Characteristics.
            /// </summary>
            public static Guid Norrator = new Guid("14580001-0574-4A8E-BA7C-ED79E9FE65AE");
        }

        /// <summary>
        /// The standard 16-bit characteristics come first, then vendor groups, with a few more
        /// standard fitness machine entries further down.
        /// </summary>
        public static class Characteristics
        {
            // Standard characteristics
            public static Guid HrMeasurement = new Guid("00002A37-0000-1000-8000-00805F9B34FB");

            /// <summary>
            /// Belongs with HrMeasurement under the heart rate service.
            /// </summary>
            public static Guid BodySensorLocation = new Guid("00002A38-0000-1000-8000-00805F9B34FB");

            public static Guid CscMeasurement = new Guid("00002A5B-0000-1000-8000-00805F9B34FB");

            public static Guid CscFeature = new Guid("00002A5C-0000-1000-8000-00805F9B34FB");

            /// <summary>
            /// Standard sensor location characteristic, used by the cycling speed and cadence,
            /// running speed and cadence, and cycling power services.
            /// </summary>
            public static Guid SensorLocation = new Guid("00002A5D-0000-1000-8000-00805F9B34FB");

            /// <summary>
            /// Control point of the speed and cadence services, answered by indication.
            /// </summary>
            public static Guid ScControlPoint = new Guid("00002A55-0000-1000-8000-00805F9B34FB");

            public static Guid CyclingPowerMeasurement = new Guid("00002A63-0000-1000-8000-00805F9B34FB");

            public static Guid CyclingPowerVector = new Guid("00002A64-0000-1000-8000-00805F9B34FB");

            public static Guid CyclingPowerFeature = new Guid("00002A65-0000-1000-8000-00805F9B34FB");

            public static Guid CyclingPowerControlPoint = new Guid("00002A66-0000-1000-8000-00805F9B34FB");

            public static Guid FitnessMachineFeature = new Guid("00002ACC-0000-1000-8000-00805F9B34FB");

            /// <summary>
            /// A client writes an opcode here and gets the result as an indication.
            /// FitnessMachineStatus reports changes of machine state.
            /// </summary>
            public static Guid FitnessMachineControlPoint = new Guid("00002AD9-0000-1000-8000-00805F9B34FB");

            /// <summary>
            /// 2AD2 sits after 2AD9 here, so this list is not in numeric order.
            /// </summary>
            public static Guid IndoorBikeData = new Guid("00002AD2-0000-1000-8000-00805F9B34FB");

            public static Guid FitnessMachineStatus = new Guid("00002ADA-0000-1000-8000-00805F9B34FB");

            public static Guid FirmwareRevision = new Guid("00002A26-0000-1000-8000-00805F9B34FB");

            public static Guid HardwareRevision = new Guid("00002A27-0000-1000-8000-00805F9B34FB");

            public static Guid SoftwareRevision = new Guid("00002A28-0000-1000-8000-00805F9B34FB");

            public static Guid ManufactureNameString = new Guid("00002A29-0000-1000-8000-00805F9B34FB");

            public static Guid ModelNumber = new Guid("00002A24-0000-1000-8000-00805F9B34FB");

            public static Guid SerialNumber = new Guid("00002A25-0000-1000-8000-00805F9B34FB");

            /// <summary>
            /// PnP ID holds a vendor ID source, vendor ID, product ID and product version.
            /// PnpVendorId holds values that fit its 16-bit vendor ID.
            /// </summary>
            public static Guid PnPId = new Guid("00002A50-0000-1000-8000-00805F9B34FB");

            /// <summary>
            /// Battery Level is one byte, a percentage from 0 to 100.
            /// </summary>
            public static Guid BatteryLevel = new Guid("00002A19-0000-1000-8000-00805F9B34FB");

            public static Guid RscMeasurement = new Guid("00002A53-0000-1000-8000-00805F9B34FB");

            public static Guid RscFeature = new Guid("00002A54-0000-1000-8000-00805F9B34FB");

            /// <summary>
            /// TreadmillData through RowerData are the fitness machine data characteristics for
            /// other machine types. The bike one is IndoorBikeData.
            /// </summary>
            public static Guid TreadmillData = new Guid("00002ACD-0000-1000-8000-00805F9B34FB");

            public static Guid StepClimberData = new Guid("00002ACF-0000-1000-8000-00805F9B34FB");

            public static Guid StairClimberData = new Guid("00002AD0-0000-1000-8000-00805F9B34FB");

            public static Guid RowerData = new Guid("00002AD1-0000-1000-8000-00805F9B34FB");

            // CycleOps
            public static Guid CycleOpsControlPoint = new Guid("CA31A533-A858-4DC7-A650-FDEB6DAD4C14");

            // CycleOpsFtmsSystemWeight uses org.bluetooth.characteristic.gap.appearance.BIKE_WEIGHT
            public static Guid CycleOpsFtmsSystemWeight = new Guid("0D18A170-5498-11E9-8647-D663BD873D93");

            // Elite
            public static Guid EliteBreak = new Guid("347B0010-7635-408B-8918-8FF3949CE592");

            /// <summary>
            /// The Elite characteristics share the tail of Services.EliteTrainers and differ only
            /// in the first group.
            /// </summary>
            public static Guid EliteOutOfRange = new Guid("347B0011-7635-408B-8918-8FF3949CE592");

            public static Guid EliteSystemWeight = new Guid("347B0018-7635-408B-8918-8FF3949CE592");

            public static Guid EliteTrainerCapabilities = new Guid("347B0019-7635-408B-8918-8FF3949CE592");

            public static Guid EliteStatusSquareBike = new Guid("347B0043-7635-408B-8918-8FF3949CE592");

            public static Guid EliteStatusButtonsBike = new Guid("347B0045-7635-408B-8918-8FF3949CE592");

            // Stages
            public static Guid StagesRead = new Guid("0C46BEB0-9C22-48FF-AE0E-C6EAE1A2F4E5");

            /// <summary>
            /// StagesRead and StagesWrite are the service's first group plus 1 and plus 2 (BEAF,
            /// BEB0, BEB1).
            /// </summary>
            public static Guid StagesWrite = new Guid("0C46BEB1-9C22-48FF-AE0E-C6EAE1A2F4E5");

            // Tacx
            public static Guid TacxFecRead = new Guid("6E40FEC2-B5A3-F393-E0A9-E50E24DCCA9E");

            public static Guid TacxFecWrite = new Guid("6E40FEC3-B5A3-F393-E0A9-E50E24DCCA9E");

            // TechnoGym
            public static Guid TechnoGymStSimulation = new Guid("58094966-498C-470D-8051-37E617A13895");

            // Zwift
            public static Guid ZwiftRx = new Guid("00000003-19CA-4651-86E5-FA29DCDD09D1");

            public static Guid ZwiftTx = new Guid("00000004-19CA-4651-86E5-FA29DCDD09D1");

            public static Guid ZwiftAsync = new Guid("00000002-19CA-4651-86E5-FA29DCDD09D1");

            // Bkool
            public static Guid BkoolCommand = new Guid("F03EE002-4910-473C-BE46-960948C2F59C");

            /// <summary>
            /// Shares the last four groups of Services.Bkool. The characteristics' first groups
            /// begin F03EE0, while the service's begins F03EEE.
            /// </summary>
            public static Guid BkoolStatus = new Guid("F03EE004-4910-473C-BE46-960948C2F59C");

            public static Guid BkoolMagnitude = new Guid("F03EE006-4910-473C-BE46-960948C2F59C");

            // Cycplus BC2
            public static Guid CycplusBc2Rx = new Guid("6E400003-B5A3-F393-E0A9-E50E24DCCA9E");

            /// <summary>
            /// Tx has the lower number (0002) and Rx the higher (0003), so the names, not the
            /// order, tell them apart.
            /// </summary>
            public static Guid CycplusBc2Tx = new Guid("6E400002-B5A3-F393-E0A9-E50E24DCCA9E");

            // Wahoo
            public static Guid WahooControlPoint = new Guid("A026E005-0A7D-4AB3-97FA-F1500F9FEB8B");

            // Wattbike
            public static Guid WattbikeAtomRead = new Guid("B4CC1224-BC02-4CAE-ADB9-1217AD2860D1");

            /// <summary>
            /// Each Wattbike read and write characteristic is its service's first group plus 1 and
            /// plus 2.
            /// </summary>
            public static Guid WattbikeAtomWrite = new Guid("B4CC1225-BC02-4CAE-ADB9-1217AD2860D1");

            public static Guid WattbikeAtomXRead = new Guid("BABF1724-CEDB-444C-88C3-C672C7A59806");

            public static Guid WattbikeAtomXWrite = new Guid("BABF1725-CEDB-444C-88C3-C672C7A59806");

            public static Guid WattbikeProtonRead = new Guid("BF123224-CABB-4EA4-A48E-FF072837244B");

            public static Guid WattbikeProtonWrite = new Guid("BF123225-CABB-4EA4-A48E-FF072837244B");

            /// <summary>
            /// Standard fitness machine characteristics on the base UUID (training status,
            /// supported resistance level range, supported power range), listed after the vendor
            /// groups.
            /// </summary>
            public static Guid FitnessMachineTrainingStatus = new Guid("00002AD3-0000-1000-8000-00805F9B34FB");

            public static Guid FitnessMachineSupportedResistanceLevelRange = new Guid("00002AD6-0000-1000-8000-00805F9B34FB");

            public static Guid FitnessMachineSupportedPowerRange = new Guid("00002AD8-0000-1000-8000-00805F9B34FB");

            /// <summary>
            /// Both GemFwUpdate characteristics use the same tail as Services.GemFwUpdate.
            /// </summary>
            public static Guid GemFwUpdate = new Guid("A026E002-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid GemFwUpdate4 = new Guid("A026E004-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid WahooA = new Guid("A026E00A-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid Wahoo23 = new Guid("A026E023-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid Wahoo37 = new Guid("A026E037-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid WahooFitnessType = new Guid("A026E01F-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid WahooFitnessState = new Guid("A026E01E-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid WahooFitnessStateName = new Guid("A026E020-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid WahooFitnessMeasurement = new Guid("A026E01D-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid WahooFitnessWorkoutProgramName = new Guid("A026E01B-0A7D-4AB3-97FA-F1500F9FEB8B");

            public static Guid WahooFitnessSensorMeasurementInput = new Guid("A026E016-0A7D-4AB3-97FA-F1500F9FEB8B");

            // Wahoo Tickr X - A026EE0D-0A7D-4AB3-97FA-F1500F9FEB8B - A026E03A-0A7D-4AB3-97FA-F1500F9FEB8B
            public static Guid WahooSteeringAndBrakingStatusCharacteristic = new Guid("A026E03A-0A7D-4AB3-97FA-F1500F9FEB8B");

            // Wahoo - service a026e00d-0a7d-4ab3-97fa-f1500f9feb8b
            public static Guid WahooBikeShifterButtonCharacteristic = new Guid("A026E03C-0A7D-4AB3-97FA-F1500F9FEB8B");

            // Tacx
            public static Guid TacxTrainingFeatureFlagsCharacteristic = new Guid("FE031001-17D0-470A-8798-4AD3E1C1F35B");

            public static Guid TacxTrainingGearStatusCharacteristic = new Guid("FE031003-17D0-470A-8798-4AD3E1C1F35B");

            public static Guid TacxTraininControlPointCharacteristic = new Guid("FE03100F-17D0-470A-8798-4AD3E1C1F35B");

            /// <summary>
            /// Norrator characteristics are A1, A2 and A3 in the first group under service 14580001.
            /// </summary>
            public static Guid NorratorAsync = new Guid("145800A1-0574-4A8E-BA7C-ED79E9FE65AE");
            public static Guid NorratorSyncTx = new Guid("145800A2-0574-4A8E-BA7C-ED79E9FE65AE");
            public static Guid NorratorSyncRx = new Guid("145800A3-0574-4A8E-BA7C-ED79E9FE65AE");
        }

        /// <summary>
        /// Vendor IDs typed ushort to fit the 16-bit vendor ID in PnP ID. That field's meaning
        /// depends on its vendor ID source, hence separate Usb and Sig entries.
        /// </summary>
        public static class PnpVendorId
        {
            /// <summary>
            /// Declared const, so it can appear in switch case labels.
            /// </summary>
            public const ushort SarisUsb = 0x22BB;
            public const ushort SarisSig = 0xB1;
        }
    }
}
