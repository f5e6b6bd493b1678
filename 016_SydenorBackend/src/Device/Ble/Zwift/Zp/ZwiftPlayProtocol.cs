#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections; 
using pbr = global::Google.Protobuf.Reflection; 
using scg = global::System.Collections.Generic; 

namespace Sydenor.Backend.Device.Ble.Zwift.Zp {

  #region Messages

  /// <summary>
  /// Generated from a protobuf schema; regenerate from the schema instead of editing by hand.
  /// </summary>
  public enum ChargingState {
    /// <summary>
    ///  UNSPECIFIED means the device does not support the battery charging state
    /// </summary>
    [pbr::OriginalName("CHARGING_UNSPECIFIED")] ChargingUnspecified = 0,
    /// <summary>
    ///  Charger is either not connected or battery is charged
    /// </summary>
    [pbr::OriginalName("CHARGING_IDLE")] ChargingIdle = 1,
    /// <summary>
    ///  Battery is charging
    /// </summary>
    [pbr::OriginalName("CHARGING_PROGRESS")] ChargingProgress = 2,
    /// <summary>
    ///  Battery is charged
    /// </summary>
    [pbr::OriginalName("CHARGING_DONE")] ChargingDone = 3,
  }

  public enum BleSecureConnectionWindowStatus {
    [pbr::OriginalName("BLE_SECURE_CONNECTION_WINDOW_STATUS_CLOSED")] Closed = 0,
    [pbr::OriginalName("BLE_SECURE_CONNECTION_WINDOW_STATUS_OPEN")] Open = 1,
  }

  public enum BleSecureConnectionStatus {
    [pbr::OriginalName("BLE_CONNECTION_SECURITY_STATUS_NONE")] BleConnectionSecurityStatusNone = 0,
    [pbr::OriginalName("BLE_CONNECTION_SECURITY_STATUS_INPROGRESS")] BleConnectionSecurityStatusInprogress = 1,
    [pbr::OriginalName("BLE_CONNECTION_SECURITY_STATUS_ACTIVE")] BleConnectionSecurityStatusActive = 2,
    [pbr::OriginalName("BLE_CONNECTION_SECURITY_STATUS_REJECTED")] BleConnectionSecurityStatusRejected = 3,
  }

  /// <summary>
  /// Page entries sit on multiples of 16 (0x200 and up for the trainer pages) and the items of a
  /// page follow in order; for example 512 is the trainer config page and 513 is TRAINER_MODE.
  /// </summary>
  public enum DO {
    /// <summary>
    ///  Retrieve device name, serial number, ID, software version and standard transport configuration
    /// </summary>
    [pbr::OriginalName("PAGE_DEV_INFO")] PageDevInfo = 0,
    [pbr::OriginalName("PROTOCOL_VERSION")] ProtocolVersion = 1,
    [pbr::OriginalName("SYSTEM_FW_VERSION")] SystemFwVersion = 2,
    [pbr::OriginalName("DEVICE_NAME")] DeviceName = 3,
    /// <summary>
    /// The value 4 is not defined, so SerialNumber comes right after DeviceName at 5.
    /// </summary>
    [pbr::OriginalName("SERIAL_NUMBER")] SerialNumber = 5,
    [pbr::OriginalName("SYSTEM_HW_REVISION")] SystemHwRevision = 6,
    [pbr::OriginalName("DEVICE_CAPABILITIES")] DeviceCapabilities = 7,
    [pbr::OriginalName("MANUFACTURER_ID")] ManufacturerId = 8,
    [pbr::OriginalName("PRODUCT_ID")] ProductId = 9,
    [pbr::OriginalName("DEVICE_UID")] DeviceUid = 10,
    /// <summary>
    ///  Configures which direction data items are allowed from the perspective of the Server
    /// </summary>
    [pbr::OriginalName("PAGE_CLIENT_SERVER_CONFIGURATION")] PageClientServerConfiguration = 16,
    [pbr::OriginalName("CLIENT_SERVER_NOTIFICATIONS")] ClientServerNotifications = 17,
    /// <summary>
    ///  Device firmware update synchronization
    /// </summary>
    [pbr::OriginalName("PAGE_DEVICE_UPDATE_INFO")] PageDeviceUpdateInfo = 32,
    [pbr::OriginalName("DEVICE_UPDATE_STATUS")] DeviceUpdateStatus = 33,
    [pbr::OriginalName("DEVICE_UPDATE_NEW_VERSION")] DeviceUpdateNewVersion = 34,
    /// <summary>
    ///  Time synchronization
    /// </summary>
    [pbr::OriginalName("PAGE_DATE_TIME")] PageDateTime = 48,
    [pbr::OriginalName("UTC_DATE_TIME")] UtcDateTime = 49,
    /// <summary>
    ///  Secure Connection Configuration
    /// </summary>
    [pbr::OriginalName("PAGE_BLE_SECURITY")] PageBleSecurity = 64,
    [pbr::OriginalName("BLE_SECURE_CONNECTION_STATUS")] BleSecureConnectionStatus = 65,
    [pbr::OriginalName("BLE_SECURE_CONNECTION_WINDOW_STATUS")] BleSecureConnectionWindowStatus = 66,
    /// <summary>
    ///  Retrieve personal info from the controller for the native controller UI
    /// </summary>
    [pbr::OriginalName("PAGE_USER_DATA")] PageUserData = 80,
    [pbr::OriginalName("USER_AGE")] UserAge = 81,
    [pbr::OriginalName("USER_GENDER")] UserGender = 82,
    [pbr::OriginalName("USER_HEIGHT")] UserHeight = 83,
    [pbr::OriginalName("USER_WEIGHT")] UserWeight = 84,
    [pbr::OriginalName("USER_MIN_HR")] UserMinHr = 85,
    [pbr::OriginalName("USER_MAX_HR")] UserMaxHr = 86,
    /// <summary>
    ///  Retrieve critical power for the native contoller UI
    /// </summary>
    [pbr::OriginalName("PAGE_USER_CRITICAL_POWER")] PageUserCriticalPower = 96,
    [pbr::OriginalName("USER_CRITICAL_POWER_1S")] UserCriticalPower1S = 97,
    [pbr::OriginalName("USER_CRITICAL_POWER_5S")] UserCriticalPower5S = 98,
    [pbr::OriginalName("USER_CRITICAL_POWER_30S")] UserCriticalPower30S = 99,
    [pbr::OriginalName("USER_CRITICAL_POWER_1M")] UserCriticalPower1M = 100,
    [pbr::OriginalName("USER_CRITICAL_POWER_3M")] UserCriticalPower3M = 101,
    [pbr::OriginalName("USER_CRITICAL_POWER_5M")] UserCriticalPower5M = 102,
    [pbr::OriginalName("USER_CRITICAL_POWER_10M")] UserCriticalPower10M = 103,
    [pbr::OriginalName("USER_CRITICAL_POWER_20M")] UserCriticalPower20M = 104,
    [pbr::OriginalName("USER_CRITICAL_POWER_60M")] UserCriticalPower60M = 105,
    /// <summary>
    ///  Configure the trainer for simulation etc.
    /// </summary>
    [pbr::OriginalName("PAGE_TRAINER_CONFIG")] PageTrainerConfig = 512,
    [pbr::OriginalName("TRAINER_MODE")] TrainerMode = 513,
    /// <summary>
    /// 
    ///  Configuration resistance 0-100%
    /// </summary>
    [pbr::OriginalName("CFG_RESISTANCE")] CfgResistance = 514,
    [pbr::OriginalName("ERG_POWER")] ErgPower = 515,
    [pbr::OriginalName("AVERAGING_WINDOW")] AveragingWindow = 516,
    [pbr::OriginalName("SIM_WIND")] SimWind = 517,
    [pbr::OriginalName("SIM_GRADE")] SimGrade = 518,
    [pbr::OriginalName("SIM_REAL_GEAR_RATIO")] SimRealGearRatio = 519,
    [pbr::OriginalName("SIM_VIRT_GEAR_RATIO")] SimVirtGearRatio = 520,
    [pbr::OriginalName("SIM_CW")] SimCw = 521,
    [pbr::OriginalName("SIM_WHEEL_DIAMETER")] SimWheelDiameter = 522,
    [pbr::OriginalName("SIM_BIKE_MASS")] SimBikeMass = 523,
    [pbr::OriginalName("SIM_RIDER_MASS")] SimRiderMass = 524,
    [pbr::OriginalName("SIM_CRR")] SimCrr = 525,
    [pbr::OriginalName("SIM_RESERVED_FRONTAL_AREA")] SimReservedFrontalArea = 526,
    [pbr::OriginalName("SIM_EBRAKE")] SimEbrake = 527,
    [pbr::OriginalName("PAGE_TRAINER_GEAR_INDEX_CONFIG")] PageTrainerGearIndexConfig = 528,
    [pbr::OriginalName("FRONT_GEAR_INDEX")] FrontGearIndex = 529,
    [pbr::OriginalName("FRONT_GEAR_INDEX_MAX")] FrontGearIndexMax = 530,
    [pbr::OriginalName("FRONT_GEAR_INDEX_MIN")] FrontGearIndexMin = 531,
    [pbr::OriginalName("REAR_GEAR_INDEX")] RearGearIndex = 532,
    [pbr::OriginalName("REAR_GEAR_INDEX_MAX")] RearGearIndexMax = 533,
    [pbr::OriginalName("REAR_GEAR_INDEX_MIN")] RearGearIndexMin = 534,
    /// <summary>
    ///  Configure the trainer for simulation etc.
    /// </summary>
    [pbr::OriginalName("PAGE_TRAINER_CONFIG2")] PageTrainerConfig2 = 544,
    [pbr::OriginalName("HIGH_SPEED_DATA")] HighSpeedData = 545,
    [pbr::OriginalName("ERG_POWER_SMOOTHING")] ErgPowerSmoothing = 546,
    [pbr::OriginalName("VIRTUAL_SHIFTING_MODE")] VirtualShiftingMode = 547,
    /// <summary>
    ///  Configure the SpinScan page for tilt simulation etc.
    /// </summary>
    [pbr::OriginalName("PAGE_DEVICE_TILT_CONFIG")] PageDeviceTiltConfig = 560,
    [pbr::OriginalName("DEVICE_TILT_ENABLED")] DeviceTiltEnabled = 561,
    [pbr::OriginalName("DEVICE_TILT_GRADIENT_MIN")] DeviceTiltGradientMin = 562,
    [pbr::OriginalName("DEVICE_TILT_GRADIENT_MAX")] DeviceTiltGradientMax = 563,
    [pbr::OriginalName("DEVICE_TILT_GRADIENT")] DeviceTiltGradient = 564,
    /// <summary>
    ///  Battery page
    /// </summary>
    [pbr::OriginalName("BATTERY_STATE")] BatteryState = 771,
    /// <summary>
    ///  Controlle input configuration page to allow custom controller configurations
    /// </summary>
    [pbr::OriginalName("PAGE_CONTROLLER_INPUT_CONFIG")] PageControllerInputConfig = 1024,
    [pbr::OriginalName("INPUT_SUPPORTED_DIGITAL_INPUTS")] InputSupportedDigitalInputs = 1025,
    [pbr::OriginalName("INPUT_SUPPORTED_ANALOG_INPUTS")] InputSupportedAnalogInputs = 1026,
    [pbr::OriginalName("INPUT_ANALOG_INPUT_RANGE")] InputAnalogInputRange = 1027,
    [pbr::OriginalName("INPUT_ANALOG_INPUT_DEADZONE")] InputAnalogInputDeadzone = 1028,
    /// <summary>
    ///  Transport configuration page
    /// </summary>
    [pbr::OriginalName("PAGE_IP_TRANSPORT_CONFIG")] PageIpTransportConfig = 1040,
    [pbr::OriginalName("IPV4_ADDRESS")] Ipv4Address = 1041,
    [pbr::OriginalName("TCP_PORT_NUMBER")] TcpPortNumber = 1042,
    [pbr::OriginalName("IPV6_ADDRESS")] Ipv6Address = 1043,
    /// <summary>
    ///  WiFi setup and status
    /// </summary>
    [pbr::OriginalName("PAGE_WIFI_CONFIGURATION")] PageWifiConfiguration = 1056,
    [pbr::OriginalName("WIFI_ENABLED")] WifiEnabled = 1057,
    [pbr::OriginalName("WIFI_STATUS")] WifiStatus = 1058,
    [pbr::OriginalName("WIFI_SSID")] WifiSsid = 1059,
    [pbr::OriginalName("WIFI_BAND")] WifiBand = 1060,
    [pbr::OriginalName("WIFI_RSSI")] WifiRssi = 1061,
    [pbr::OriginalName("WIFI_REGION_CODE")] WifiRegionCode = 1062,
    /// <summary>
    ///  Sensor Relay
    /// </summary>
    [pbr::OriginalName("SENSOR_RELAY_DATA_PAGE")] SensorRelayDataPage = 1280,
    [pbr::OriginalName("SENSOR_RELAY_SUPPORTED_SENSORS")] SensorRelaySupportedSensors = 1281,
    /// <summary>
    ///* RW uint16_t list: List of sensor relay sensors currently paired (max 16) 
    /// </summary>
    [pbr::OriginalName("SENSOR_RELAY_PAIRED_SENSORS")] SensorRelayPairedSensors = 1282,
  }

  #endregion

}

#endregion Designer generated code
