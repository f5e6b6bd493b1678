/*
 * Async contract for training plans: listing, paging, details, registering and leaving, and tags.
 * Every method takes a cancellation token that defaults to none.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.TrainingPlan.Model;

namespace Sydenor.Backend.TrainingPlan
{
    public interface ITrainingPlanManager
    {
        /// <summary>
        /// tagIds is one string, and it defaults to null when no tag filter is passed.
        /// </summary>
        Task<IList<TrainingPlanContractData>> GetTrainingPlansAsync(string tagIds = null, CancellationToken ct = default);
        /// <summary>
        /// Paging is by offset and limit, and both must be given.
        /// </summary>
        Task<IList<TrainingPlanContractData>> GetNextTrainingPlansAsync(int offset, int limit, CancellationToken ct = default);
        Task<TrainingPlanDetailViewModel> GetTrainingPlanDetailAsync(int trainingPlanId, CancellationToken ct = default);
        /// <summary>
        /// Register and Leave both return a TrainingPlanButtonsViewModel.
        /// </summary>
        Task<TrainingPlanButtonsViewModel> RegisterAsync(int trainingPlanId, CancellationToken ct = default);
        Task<TrainingPlanButtonsViewModel> LeaveAsync(int trainingPlanId, CancellationToken ct = default);
        Task<List<TagsContractData>> GetTrainingPlanTagsAsync(CancellationToken ct = default);
    }
}
