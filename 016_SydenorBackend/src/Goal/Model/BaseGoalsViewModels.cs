namespace Sydenor.Backend.Goal.Model
{
    using System.Collections.Generic;
    using SoldeTia.Bff.Model.Content.Response;
    using Sydenor.Backend.ContentProvider.Model;

    /// <summary>
    /// Base class for goals tile view model
    /// </summary>
    /// <typeparam name="TData">Generic goal data type.</typeparam>
    /// <typeparam name="TReward">Reward type.</typeparam>
    public abstract class GoalsViewModel<TData, TReward> : BaseTileViewModel 
        where TData : GoalData
    {
        /// <summary>
        /// Goals data
        /// </summary>
        public List<TData> Data { get; }

        /// <summary>
        /// Reward for reaching all goals.
        /// </summary>
        public TReward Reward { get; }

        /// <summary>
        /// Indicates whether the reward is available to claim.
        /// </summary>
        public virtual bool RewardClaimable { get; }

        /// <summary>
        /// Stores the list by reference without copying it, so changes the caller makes later are
        /// visible through Data.
        /// </summary>
        protected GoalsViewModel(
            List<TData> data,
            TReward reward,
            bool rewardClaimable,
            TileContextContractData context = null) : base(context)
        {
            this.Data = data;
            this.Reward = reward;
            this.RewardClaimable = rewardClaimable;
        }
    }

    /// <summary>
    /// Common data of single goal.
    /// </summary>
    public class GoalData
    {
        /// <summary>
        /// Goal id.
        /// </summary>
        public string Id { get; set; }
        
        /// <summary>
        /// Goal title.
        /// </summary>
        public string Title { get; set; }
        
        /// <summary>
        /// Goal description.
        /// </summary>
        public string Description { get; set; }
        
        /// <summary>
        /// Indicates whether the goal is claimable.
        /// </summary>
        public bool IsClaimable { get; set; }
    }
}
