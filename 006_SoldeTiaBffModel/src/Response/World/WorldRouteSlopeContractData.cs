using System;

namespace SoldeTia.Bff.Model.Response.World
{
    /// <summary>
    /// Slope of a world route in percent.
    /// </summary>
    [Serializable]
    public class WorldRouteSlopeContractData
    {
        /// <summary>
        /// Both values are percentages, so 5 means a 5% grade.
        /// </summary>
        public double AvgPercent { get; set; }

        public double MaxPercent { get; set; }
    }
}
