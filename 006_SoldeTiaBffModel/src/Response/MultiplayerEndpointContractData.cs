namespace SoldeTia.Bff.Model.Response
{
    using System;

    /// <summary>
    /// Where the multiplayer server of an event is reached.
    /// </summary>
    [Serializable]
    public class MultiplayerEndpointContractData
    {
        public string Address { get; set; }
    }
}
