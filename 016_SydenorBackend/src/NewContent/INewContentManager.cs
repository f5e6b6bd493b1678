using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.NewContent
{
    /// <summary>
    /// Each method fetches newly added items of one content type; a null limit leaves the number of
    /// items to the implementation.
    /// </summary>
    public interface INewContentManager
    {
        /// <summary>
        /// Retrieves a collection of new route content items.
        /// </summary>
        /// <param name="limit">The maximum number of items to retrieve.</param>
        /// <param name="ct"></param>
        /// <returns>A task containing a collection of new route content items.</returns>
        Task<Model.NewContentItems<Route.Model.RouteOverview>> GetNewRouteContentAsync(int? limit = null, CancellationToken ct = default);
        /// <summary>
        /// Retrieves a collection of new workout content items.
        /// </summary>
        /// <param name="limit">The maximum number of items to retrieve.</param>
        /// <param name="ct"></param>
        /// <returns>A task containing a collection of new workout content items.</returns>
        Task<Model.NewContentItems<Workout.Model.WorkoutOverview>> GetNewWorkoutContentAsync(int? limit = null, CancellationToken ct = default);
        /// <summary>
        /// Retrieves a collection of new challenge content items.
        /// </summary>
        /// <param name="limit">The maximum number of items to retrieve.</param>
        /// <returns>A task containing a collection of new challenge content items.</returns>
        Task<Model.NewContentItems<Challenge.Models.ChallengeItem>> GetChallengeContentAsync(int? limit = null, CancellationToken ct = default);
        /// <summary>
        /// Retrieves a collection of new event content items.
        /// </summary>
        /// <param name="limit">The maximum number of items to retrieve.</param>
        /// <param name="ct"></param>
        /// <returns>A task containing a collection of new event content items.</returns>
        Task<Model.NewContentItems<Event.Model.EventOverview>> GetNewEventContentAsync(int? limit = null, CancellationToken ct = default);
        /// <summary>
        /// Retrieves a collection of new avatar content items.
        /// </summary>
        /// <param name="limit">The maximum number of items to retrieve.</param>
        /// <param name="ct"></param>
        /// <returns>A task containing a collection of new avatar content items.</returns>
        Task<Model.NewContentItems<Avatar.Model.AvatarPartItem>> GetNewAvatarPartContentAsync(int? limit = null, CancellationToken ct = default);
        /// <summary>
        /// Retrieves a collection of new training plan content items.
        /// </summary>
        /// <param name="limit">The maximum number of items to retrieve.</param>
        /// <param name="ct"></param>
        /// <returns>A task containing a collection of new training plan content items.</returns>
        Task<Model.NewContentItems<SoldeTia.Bff.Model.Response.TrainingPlanContractData>> GetNewTrainingPlanContentAsync(int? limit = null, CancellationToken ct = default);
    }
}
