using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Recommendation.Model
{
    /// <summary>
    /// Challenge progress as whole percentages. Example: Current 40 with Target 100 means 40 out of
    /// the 100 needed.
    /// </summary>
    public class ProgressData
    {
        /// <summary>
        /// Current XP progress percentage rounded down to integer.
        /// </summary>
        public int Current { get; }

        /// <summary>
        /// Current XP progress percentage of the modified ride rounded down to integer.
        /// </summary>
        public int CurrentOnModifiedRide { get; }
        
        /// <summary>
        /// Required percentage of XP to complete the challenge rounded down to integer.
        /// </summary>
        public int Target { get; }
        
        public ProgressData(ProgressContractData contractData)
        {
            if (contractData is null)
            {
                throw new ArgumentNullException(nameof(contractData), "Progress contract data cannot be null.");
            }
            
            Current = contractData.Current;
            Target = contractData.Target;
            // The contract field named for an invalid ride supplies the value for the modified
            // ride.
            CurrentOnModifiedRide = contractData.CurrentOnInvalidRide;
        }
    }
}
