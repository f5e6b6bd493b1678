namespace SoldeTia.Bff.Model.Response
{
    using System;

    /// <summary>
    /// Whether the app may ask the user to rate it.
    /// </summary>
    [Serializable]
    public class RateBoxContractData
    {
        public RateboxInfoStatus Status { get; set; }
    }
}
