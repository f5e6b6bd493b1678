using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Type of zones
    /// </summary>
    [Serializable]
    public enum UserZonesTypeContractData
    {
        /// <summary>
        /// Unknown is 0, so an unset value is neither Power nor HeartRate.
        /// </summary>
        Unknown = 0,
        Power = 1,
        HeartRate = 2
    }
}
