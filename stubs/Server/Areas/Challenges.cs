// Stand-in for the app's servers: the challenges of every kind and the quests: challenges (the
// BFF's /challenges and /challenge/{id}: list by status, detail, registering), club challenges
// (/ClubChallenges, capital C as the app writes it: list, one, detail with the club's progress,
// locking and unlocking goals, ending the locking, the clubs' leaderboard, pokes), the global
// challenge (/global-challenge: detail, registering, claiming the rewards, leaderboard),
// long-term challenges (/long-term-challenge[s]) and quests (/quests, claims). A refusal is a 422.
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn.Areas
{
    public static class Challenges
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/challenges", (HttpContext context, Account rider, int? offset, int? limit, bool? isCompleted, bool? isSigned) =>
            {
                var statuses = context.Request.Query["status"].Select(s => (ChallengeContractStatus)int.Parse(s)).ToList();
                var all = state.Challenges.Challenges.Select(c => state.Challenge(c, rider))
                    .Where(c => (statuses.Count == 0 || statuses.Contains(c.Status))
                        && (isSigned == null || (c.UserStatus != ChallengeContractUserStatus.NotRegistered) == isSigned)
                        && (isCompleted == null || (c.UserStatus == ChallengeContractUserStatus.Unlocked) == isCompleted))
                    .OrderBy(c => c.StartDateTime).ToList();
                return Replies.Ok(new PagedListResponse<ChallengeContractData> { Data = all.Skip(offset ?? 0).Take(limit ?? 20).ToList(), TotalCount = all.Count });
            });
            bff.MapGet("/challenge/{id}", (HttpContext context, Account rider, string id) =>
                state.ChallengeById(id) is { } seed ? Replies.Ok(state.Challenge(seed, rider)) : NotFound(context, "challenge", id));
            foreach (var (path, register) in new[] { ("/challenge/{id}/register", true), ("/challenge/{id}/unregister", false) })
                bff.MapPost(path, (HttpContext context, Account rider, string id) =>
                    state.ChallengeById(id) is not { } seed ? NotFound(context, "challenge", id)
                    : state.RegisterForChallenge(seed, rider, register) ? Replies.Ok(state.Challenge(seed, rider))
                    : Refused(context, "The challenge is closed."));

            bff.MapGet("/ClubChallenges", (Account rider, string challengeId, int? offset, int? limit) =>
                Replies.Ok(state.Challenges.ClubChallenges.Where(c => challengeId == null || c.Id == challengeId)
                    .Select(c => (ClubChallengeContractData)state.ClubChallenge(c, rider)).Skip(offset ?? 0).Take(limit ?? 20).ToList()));
            bff.MapGet("/ClubChallenges/{id}", (HttpContext context, Account rider, string id) =>
                WithClubChallenge(context, state, id, seed => Replies.Ok((ClubChallengeContractData)state.ClubChallenge(seed, rider))));
            bff.MapGet("/ClubChallenges/{id}/detail", (HttpContext context, Account rider, string id) =>
                WithClubChallenge(context, state, id, seed => Replies.Ok(state.ClubChallenge(seed, rider))));
            bff.MapGet("/ClubChallenges/{id}/leaderboard", (HttpContext context, Account rider, string id, int? offset, int? limit) =>
                WithClubChallenge(context, state, id, seed => Replies.Ok(state.ClubChallengeLeaderboard(seed, rider, offset ?? 0, limit ?? 20))));
            bff.MapPost("/ClubChallenges/{id}/lock-items", (HttpContext context, Account rider, string id, LockedItemsRequestBody body) =>
                WithClubChallenge(context, state, id, seed => Done(context, state.LockClubChallengeItems(seed, rider, body.Items, true))));
            bff.MapPost("/ClubChallenges/{id}/unlock-items", (HttpContext context, Account rider, string id, LockedItemsRequestBody body) =>
                WithClubChallenge(context, state, id, seed => Done(context, state.LockClubChallengeItems(seed, rider, body.Items, false))));
            bff.MapPost("/ClubChallenges/{id}/complete-items-locking", (HttpContext context, Account rider, string id) =>
                WithClubChallenge(context, state, id, seed => Done(context, state.LockClubChallengeItems(seed, rider, Enumerable.Empty<LockedItem>(), null))));
            bff.MapPost("/ClubChallenges/{id}/pokes", (HttpContext context, Account rider, string id, ClubChallengePokeRequestBody body) =>
                WithClubChallenge(context, state, id, seed => Done(context, state.Poke(seed, rider, body.TargetFirebaseUid))));

            bff.MapGet("/global-challenge", (Account rider) => Replies.Ok(state.GlobalChallenge(rider)));
            bff.MapPost("/global-challenge/register", (HttpContext context, Account rider) =>
                state.RegisterForGlobalChallenge(rider) ? Replies.Ok(state.GlobalChallenge(rider)) : Refused(context, "The global challenge is over."));
            bff.MapPost("/global-challenge/claim", (Account rider) =>
            {
                state.ClaimGlobalChallenge(rider);
                return Replies.Ok(state.GlobalChallenge(rider));
            });
            bff.MapGet("/global-challenge/leaderboard", (HttpContext context, Account rider) =>
                Replies.Ok(state.GlobalChallengeLeaderboard(rider, bool.TryParse(context.Request.Query["friends-only"], out var friendsOnly) && friendsOnly)));

            bff.MapGet("/long-term-challenges", (Account rider) =>
                Replies.Ok(state.Challenges.LongTermChallenges.Select(c => state.LongTermChallenge(c, rider)).ToList()));
            bff.MapGet("/long-term-challenge", (HttpContext context, Account rider) =>
                state.CurrentLongTermChallenge() is { } seed ? Replies.Ok(state.LongTermChallenge(seed, rider)) : NotFound(context, "long-term challenge", "running"));
            bff.MapPost("/long-term-challenges/{id}/register", (HttpContext context, Account rider, string id) =>
                state.LongTermChallengeById(id) is not { } seed ? NotFound(context, "long-term challenge", id)
                : state.RegisterForLongTermChallenge(seed, rider) ? Replies.Ok(state.LongTermChallenge(seed, rider).UserData)
                : Refused(context, "The long-term challenge is over."));

            bff.MapGet("/quests", (Account rider) => Replies.Ok(state.Quests(rider)));
            bff.MapPost("/quests/{id}/claim", (HttpContext context, Account rider, string id) =>
                state.ClaimQuest(rider, id) ? Results.NoContent() : Refused(context, $"The quest {id} is not completed or already claimed."));
        }

        private static IResult WithClubChallenge(HttpContext context, ServerState state, string id, System.Func<SeededClubChallenge, IResult> handler) =>
            state.ClubChallengeById(id) is { } seed ? handler(seed) : NotFound(context, "club challenge", id);

        private static IResult Done(HttpContext context, string refusal) => refusal == null ? Results.NoContent() : Refused(context, refusal);

        private static IResult Refused(HttpContext context, string message) =>
            Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "refused", message);

        private static IResult NotFound(HttpContext context, string what, string id) =>
            Replies.Error(context, StatusCodes.Status404NotFound, "not_found", $"No {what} has the id {id}.");
    }
}
