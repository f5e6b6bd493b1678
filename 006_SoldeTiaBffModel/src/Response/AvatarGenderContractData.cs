namespace SoldeTia.Bff.Model.Response
{
    using System;

    /// <summary>
    /// One avatar gender the garage offers.
    /// </summary>
    [Serializable]
    public class AvatarGenderContractData
    {
        public string Id { get; set; }

        public string Slug { get; set; }

        public string Title { get; set; }

        public string IconUrl { get; set; }
    }
}
