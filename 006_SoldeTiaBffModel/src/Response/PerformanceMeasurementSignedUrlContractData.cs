namespace SoldeTia.Bff.Model.Response
{
    using System;

    /// <summary>
    /// Named by the misc client for the upload of a performance measurement; the app reads none of
    /// its fields.
    /// </summary>
    [Serializable]
    public class PerformanceMeasurementSignedUrlContractData
    {
    }
}
