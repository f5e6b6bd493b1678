using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Career.CareerInfo
{
    public class CareerInfoData : BaseData
    {
        /// <summary>
        /// Current Overall Experience gained from the moment the career mode has been enabled
        /// (provided by iMagOR)
        /// </summary>
        [JsonPropertyName("experience")]
        public int ExperienceOverall { get; set; }
        
        /// <summary>
        /// highest FTP ever used in one of the rides at least once
        /// (provided by iMagOR)
        /// </summary>
        [JsonPropertyName("ftp")]
        public int CareerFtp { get; set; }
        
        /// <summary>
        /// (provided by iMagOR)
        /// </summary>
        [JsonPropertyName("rifEnabled")]
        public bool IntensityFactorComputation { get; set; }
        
        /// <summary>
        /// (provided by iMagOR)
        /// </summary>
        [JsonPropertyName("experienceCoef")]
        public double ExperienceCoefficient { get; set; }
        
        /// <summary>
        /// Achievements that have been collected by the cyclist, according to
        /// the last known server history state, key is achievement id, value
        /// is achieved time
        /// </summary>
        [JsonPropertyName("history")]
        public SortedDictionary<string, DateTime> History { get; set; }
    }
    
    public static class CareerInfoDataExtension
    {
        /// <summary>
        /// Returns a deep copy for the profile data.
        /// if the source was null, null is returned.
        /// </summary>
        public static CareerInfoData DeepCopy(this CareerInfoData source) => source is not {} ? null : new CareerInfoData
        {
            FirebaseUid = source.FirebaseUid,
            ExperienceOverall = source.ExperienceOverall,
            CareerFtp = source.CareerFtp,
            IntensityFactorComputation = source.IntensityFactorComputation,
            ExperienceCoefficient = source.ExperienceCoefficient,
            History = source.History == null
                ? null
                : new SortedDictionary<string, DateTime>(source.History),
        };
    }
}
