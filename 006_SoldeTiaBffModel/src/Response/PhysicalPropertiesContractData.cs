namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// How a garage item (e.g. a bike) rides: its weight and the drag (CdA) and power transfer
    /// curves over the slope, each given as points of a linear spline.
    /// </summary>
    [Serializable]
    public class PhysicalPropertiesContractData
    {
        public double Weight { get; set; }

        public List<LinearSplinePointContractData> CdaSplineParams { get; set; }

        public List<LinearSplinePointContractData> PteSplineParams { get; set; }
    }

    /// <summary>
    /// The value of a curve at a slope, in percent; values in between are interpolated linearly.
    /// </summary>
    [Serializable]
    public class LinearSplinePointContractData
    {
        public double SlopePercent { get; set; }

        public double Value { get; set; }
    }
}
