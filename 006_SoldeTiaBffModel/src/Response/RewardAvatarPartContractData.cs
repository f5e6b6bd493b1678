namespace SoldeTia.Bff.Model.Response
{
    using System;

    /// <summary>
    /// An avatar part given as a reward.
    /// </summary>
    [Serializable]
    public class RewardAvatarPartContractData
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }
    }
}
