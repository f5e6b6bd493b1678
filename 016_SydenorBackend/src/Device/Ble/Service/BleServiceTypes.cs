using System;
using JetBrains.Annotations;
using Sydenor.Backend.Device.Ble.Characteristic;

namespace Sydenor.Backend.Device.Ble.Service
{
    /// <summary>
    /// Lifecycle of a service: it stays Preparing until setup ends in either Ready or Failed.
    /// </summary>
    [PublicAPI]
    public enum ServiceState
    {
        [UsedImplicitly] Preparing,
        [UsedImplicitly] Ready,
        [UsedImplicitly] Failed,
    }
    [PublicAPI]
    public delegate void ServiceStateChanged(BleService service, ServiceState state);

    [PublicAPI]
    public delegate void ServiceCapabilitiesUpdated(BleService service);

    [PublicAPI]
    public delegate void CharacteristicChanged(BleService service, BaseCharacteristicValue value);
    
    /// <summary>
    /// Fixes that are not prescribed by the standard: XOR with FF etc.
    /// </summary>
    [Flags]
    public enum FixType
    {
        None = 0,
        
        /// <summary>
        /// The standard states that we can expect data to be sent in two's compliment, however Wattbike sends it in mod 2^16, so "348" in C# result in value "-65188"
        /// instead of "348". This fix does this conversion for given characteristic.
        /// </summary>
        WattbikeEndian = 1 << 0,
        
        /// <summary>
        /// EliteDiretoXMissingCrankRevolution surpresses warning about CPS CrankRevolution characteristics being
        /// missing. For ERG to be available, this characteristics is required, however 
        /// The Elite Direto X doest NOT provide it.
        /// </summary>
        EliteDiretoXMissingCrankRevolution = 1 << 1,

        /// <summary>
        /// EliteDiretoXMissingSecondByteFlagsData surpresses errors regarding the length of the data in the first (and possibly only) byte,
        /// the second byte provides accumulated torque in ticks.
        /// </summary>
        EliteDiretoXMissingSecondByteFlagsData = 1 << 2,

        /// <summary>
        /// Suppresses the same missing crank-revolution warning as the Elite Direto X entry, here
        /// for Stryd devices.
        /// </summary>
        StrydMissingCrankRevolution = 1 << 3,

        /// <summary>
        /// This device sent RevolutionType values that are not present in the spec, and are considered as the "Reserved" value.
        /// This fix will treat reserved values and the instantenous data.
        /// </summary>
        V3BadCrankRevolutionData = 1 << 4,
        
        /// <summary>
        /// Accepts a Cycling Power Feature response that is 16 bits long in place of the standard
        /// length.
        /// </summary>
        CyclingPowerFeature16BitResponse = 1 << 11,
        
        /// <summary>
        /// This device promises it's replying os a four-byte response, but in fact the response seems to have a fifth byte
        /// as an extra cadence support flag.
        /// </summary>
        CyclingPowerFeatureExtraCadenceFlag = 1 << 12,

        /// <summary>
        /// Accepts an FTMS feature response that is 7 bytes long in place of the standard length.
        /// </summary>
        FtmsFeature7ByteResponse = 1 << 21,

        /// <summary>
        /// This device seems to advertise the Ftms characteristics and send back values for incline instead of bike simulation (wind, grade, crr, cw)
        /// This fix is to allow capabilities that rely on these to be detected properly.
        /// </summary>
        FtmsInclinationInsteadOfBikeSimulation = 1 << 22,
        
        /// <summary>
        /// Orekas features come back as ffffffffffff. We need to allow this and not raise a configuration error
        /// </summary>
        OrekaFtmsFeatureEmpty = 1 << 23,

        /// <summary>
        /// Lets the device be used even though it reports no support for bike simulation.
        /// </summary>
        BodytoneFtmsBikeSimulationMissing = 1 << 24
    }
}
