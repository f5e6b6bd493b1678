namespace SoldeTia.Bff.Model.Response
{
    using System;

    /// <summary>
    /// The badge of a career achievement, with the picture shown while it is still locked.
    /// </summary>
    [Serializable]
    public class CareerBadgeContractData
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }

        public string LockedUrl { get; set; }
    }
}
