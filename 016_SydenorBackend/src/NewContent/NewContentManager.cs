/*
 * Fetches the newest routes, workouts, challenges, events, avatar parts and training plans from
 * the content BFF client and wraps each response in a NewContentItems tagged with the matching
 * NewContentType. Every method follows the same path: it builds a result with TotalCount 0 and
 * awaits the client call with the optional limit and token. It then either leaves an empty array
 * or maps the response items and copies the response's ResultCount. Avatar parts differ by
 * resolving each returned id through the user avatar manager, and training plans are passed
 * through without mapping.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.NewContent.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.NewContent
{
    public class NewContentManager : INewContentManager
    {
        private readonly IBffContentClient contentBffClient;
        private readonly IUserAvatarManager userAvatarManager;

        /// <summary>
        /// Both dependencies are required; a null argument throws ArgumentNullException, so the
        /// fetch methods never need to check them.
        /// </summary>
        public NewContentManager(IBffContentClient contentBffClient, IUserAvatarManager userAvatarManager)
        {
            this.contentBffClient = contentBffClient ?? throw new ArgumentNullException(nameof(contentBffClient));
            this.userAvatarManager = userAvatarManager ?? throw new ArgumentNullException(nameof(userAvatarManager));
        }

        /// <summary>
        /// The limit is forwarded unchanged to the client; null leaves the item count up to the
        /// client.
        /// </summary>
        public async Task<NewContentItems<RouteOverview>> GetNewRouteContentAsync(int? limit = null, CancellationToken ct = default)
        {
            var result = new NewContentItems<RouteOverview>
            {
                Type = NewContentType.Route,
                TotalCount = 0
            };
            var data = await contentBffClient.GetNewRoutesContentAsync(limit, ct: ct);
            // A null response and a zero ResultCount both give an empty, non-null Items array with
            // TotalCount 0, so callers can enumerate Items without a null check.
            if (data == null || data.ResultCount == 0)
            {
                result.Items = Array.Empty<RouteOverview>();
            }
            else
            {
                result.Items = data.Items.Select(r => new RouteOverview(r)).ToArray();
                // TotalCount takes the response's ResultCount rather than the length of the mapped
                // array, so the two values come from separate fields.
                result.TotalCount = data.ResultCount;
            }
            return result;
        }

        public async Task<NewContentItems<WorkoutOverview>> GetNewWorkoutContentAsync(int? limit = null, CancellationToken ct = default)
        {
            var result = new NewContentItems<WorkoutOverview>
            {
                Type = NewContentType.Workout,
                TotalCount = 0
            };
            var data = await contentBffClient.GetNewWorkoutsContentAsync(limit, ct: ct);
            if (data == null || data.ResultCount == 0)
            {
                result.Items = Array.Empty<WorkoutOverview>();
            }
            else
            {
                result.Items = data.Items.Select(r => new WorkoutOverview(r)).ToArray();
                result.TotalCount = data.ResultCount;
            }
            return result;
        }

        public async Task<NewContentItems<ChallengeItem>> GetChallengeContentAsync(int? limit = null, CancellationToken ct = default)
        {
            var result = new NewContentItems<ChallengeItem>
            {
                Type = NewContentType.Challenge,
                TotalCount = 0
            };
            var data = await contentBffClient.GetNewChallengesContentAsync(limit, ct: ct);
            if (data == null || data.ResultCount == 0)
            {
                result.Items = Array.Empty<ChallengeItem>();
            }
            else
            {
                result.Items = data.Items.Select(r => new ChallengeItem(r)).ToArray();
                result.TotalCount = data.ResultCount;
            }
            return result;
        }

        public async Task<NewContentItems<EventOverview>> GetNewEventContentAsync(int? limit = null, CancellationToken ct = default)
        {
            var result = new NewContentItems<EventOverview>
            {
                Type = NewContentType.Event,
                TotalCount = 0
            };
            var data = await contentBffClient.GetNewEventsContentAsync(limit, ct: ct);
            if (data == null || data.ResultCount == 0)
            {
                result.Items = Array.Empty<EventOverview>();
            }
            else
            {
                result.Items = data.Items.Select(r => new EventOverview(r)).ToArray();
                result.TotalCount = data.ResultCount;
            }
            return result;
        }

        /// <summary>
        /// Unlike the other fetches, only the ids of the response items are used; the full
        /// AvatarPartItem for each one comes from the user avatar manager.
        /// </summary>
        public async Task<NewContentItems<AvatarPartItem>> GetNewAvatarPartContentAsync(int? limit = null, CancellationToken ct = default)
        {
            var result = new NewContentItems<AvatarPartItem>
            {
                Type = NewContentType.AvatarPart,
                TotalCount = 0
            };
            var data = await contentBffClient.GetNewAvatarPartsContentAsync(limit, ct: ct);
            if (data == null || data.ResultCount == 0)
            {
                result.Items = Array.Empty<AvatarPartItem>();
            }
            else
            {
                var ids = data.Items.Select(c => c.Id).ToArray();

                // The array is sized to the id count up front and filled by index, so item order
                // matches the order of ids in the response.
                result.Items = new AvatarPartItem[ids.Length];
                for (int i = 0; i < ids.Length; i++)
                {
                    // Lookups run one after another, each awaited before the next starts, so total
                    // time grows with the number of ids.
                    result.Items[i] = await this.userAvatarManager.GetAvatarPartItemById(ids[i]);
                }

                result.TotalCount = data.ResultCount;
            }
            return result;
        }

        /// <summary>
        /// Training plans keep the BFF contract type as the item type, so no model mapping happens.
        /// </summary>
        public async Task<NewContentItems<SoldeTia.Bff.Model.Response.TrainingPlanContractData>> GetNewTrainingPlanContentAsync(int? limit = null, CancellationToken ct = default)
        {
            var result = new NewContentItems<SoldeTia.Bff.Model.Response.TrainingPlanContractData>
            {
                Type = NewContentType.TrainingPlan,
                TotalCount = 0
            };
            var data = await contentBffClient.GetNewTrainingPlansContentAsync(limit, ct: ct);
            if (data == null || data.ResultCount == 0)
            {
                result.Items = Array.Empty<SoldeTia.Bff.Model.Response.TrainingPlanContractData>();
            }
            else
            {
                // The response array is assigned directly, so the result shares that array
                // instance with the response object.
                result.Items = data.Items;
                result.TotalCount = data.ResultCount;
            }
            return result;
        }
    }
}
