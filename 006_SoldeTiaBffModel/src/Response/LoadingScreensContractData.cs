namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The pictures shown while a ride loads.
    /// </summary>
    [Serializable]
    public class LoadingScreensContractData
    {
        public List<LoadingScreenContractData> Data { get; set; }
    }

    [Serializable]
    public class LoadingScreenContractData
    {
        public string ImageUrl { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The kinds of ride the picture is shown for.
        /// </summary>
        public List<LoadingScreenTrainingType> TrainingTypes { get; set; }

        /// <summary>
        /// How much more often than others the picture is picked; a weight of 3 counts it three
        /// times.
        /// </summary>
        public int Weight { get; set; }
    }
}
