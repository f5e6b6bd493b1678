// Stand-in for the app's servers: the challenges (challenges.json), each running between days
// given from the server's start, with progress computed from the riders' rides since it started:
// - challenges: a rider registers; each segment (a distance, a time, a route or a workout to ride)
//   is completed by the rides, and all of them unlock the trophy; a challenge's detail page shows
//   its header and buttons (a long-term challenge's too);
// - club challenges: a preparation phase in which the members of a club lock the goals (routes or
//   workouts) they will ride, then a riding phase; a locked goal is completed by a ride of it, and
//   the clubs are ranked by the goals they completed;
// - the global challenge: riders register, and their distance adds up stage by stage (a stage
//   after another, each for an equal part of the challenge's time), each stage's reward claimed
//   once reached;
// - long-term challenges: a stage unlocks on its day and is completed by a ride of its route (its
//   task) after it;
// - quests: goals (a ride, a workout, a friend, a club) whose reward is claimed once all are done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Challenge;
using SoldeTia.Bff.Model.Content.Response.ClubChallenge;
using SoldeTia.Bff.Model.Content.Response.GlobalChallenge;
using SoldeTia.Bff.Model.Content.Response.LongTermChallenge;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        public ChallengesCatalog Challenges { get; private set; }

        private void SeedChallenges()
        {
            Challenges = Seed<ChallengesCatalog>("challenges.json");
            var today = DateTime.UtcNow.Date;
            foreach (var challenge in Challenges.Challenges)
                (challenge.StartDateTime, challenge.EndDateTime) = (today.AddDays(challenge.StartsInDays), today.AddDays(challenge.EndsInDays));
            foreach (var club in Challenges.ClubChallenges)
            {
                (club.PreparationPhaseAvailableFrom, club.RidingPhaseAvailableFrom) = (today.AddDays(club.StartsInDays), today.AddDays(club.RidingStartsInDays));
                (club.PreparationPhaseAvailableTo, club.RidingPhaseAvailableTo) = (club.RidingPhaseAvailableFrom, today.AddDays(club.EndsInDays));
                (club.AvailableFrom, club.AvailableTo) = (club.PreparationPhaseAvailableFrom, club.RidingPhaseAvailableTo);
            }
            var global = Challenges.GlobalChallenge;
            (global.StartDate, global.EndDate) = (today.AddDays(global.StartsInDays), today.AddDays(global.EndsInDays));
            foreach (var longTerm in Challenges.LongTermChallenges)
            {
                (longTerm.StartDate, longTerm.EndDate) = (today.AddDays(longTerm.StartsInDays), today.AddDays(longTerm.EndsInDays));
                foreach (var stage in longTerm.Stages)
                    stage.UnlockDateUtc = today.AddDays(stage.UnlocksInDays);
            }
        }

        private static IEnumerable<Ride> RidesBetween(Account rider, DateTime from, DateTime to) =>
            rider.Rides.Where(r => r.FinishedAt >= from && r.FinishedAt < to);

        // ---- challenges ----

        public ChallengeContractData Challenge(SeededChallenge seed, Account rider)
        {
            lock (Gate)
            {
                var now = DateTime.UtcNow;
                var registered = seed.Registered.Contains(rider.Uid);
                var rides = registered ? RidesBetween(rider, seed.StartDateTime, seed.EndDateTime).ToList() : new List<Ride>();
                var segments = seed.ChallengeSegments.Select(s =>
                {
                    var segment = s.Clone();
                    segment.Value = s.ContractSegmentType switch
                    {
                        ChallengeContractSegmentType.Distance => (int)rides.Sum(r => r.DistanceMeters),
                        ChallengeContractSegmentType.SingleDistance => (int)rides.Select(r => r.DistanceMeters).DefaultIfEmpty(0).Max(),
                        ChallengeContractSegmentType.Time => (int)rides.Sum(r => r.DurationSeconds),
                        ChallengeContractSegmentType.Route => rides.Count(r => r.RouteId == s.RouteId),
                        ChallengeContractSegmentType.Workout => rides.Count(r => r.WorkoutId == s.WorkoutId),
                        _ => 0
                    };
                    segment.IsCompleted = segment.Value >= (s.Target ?? 1);
                    return segment;
                }).ToList();
                var status = now < seed.StartDateTime ? ChallengeContractStatus.Planned : now < seed.EndDateTime ? ChallengeContractStatus.Running : ChallengeContractStatus.Closed;
                return new ChallengeContractData
                {
                    Id = seed.Id, Title = seed.Title, Description = seed.Description, Logo = seed.Logo, StartDateTime = seed.StartDateTime,
                    EndDateTime = seed.EndDateTime, RegisteredCount = seed.Registered.Count, Coins = seed.Coins, Experience = seed.Experience,
                    IsCombo = seed.IsCombo, PartRewards = seed.PartRewards, Status = status, ChallengeSegments = segments,
                    LastProgressAt = rides.Select(r => (DateTime?)r.FinishedAt).DefaultIfEmpty().Max(),
                    UserStatus = !registered ? ChallengeContractUserStatus.NotRegistered
                        : segments.All(s => s.IsCompleted) ? ChallengeContractUserStatus.Unlocked
                        : status == ChallengeContractStatus.Closed ? ChallengeContractUserStatus.Failed
                        : rides.Count > 0 ? ChallengeContractUserStatus.InProgress
                        : ChallengeContractUserStatus.Registered
                };
            }
        }

        public SeededChallenge ChallengeById(string id) => Challenges.Challenges.FirstOrDefault(c => c.Id == id);

        /// <summary>
        /// A challenge's or long-term challenge's detail page (ChallengeDetailScreen: its header and
        /// buttons; LongTermChallengeDetailScreen: its header and buttons, both from the whole
        /// challenge) or the global challenge's; null at another path or for an unknown challenge.
        /// </summary>
        public JsonObject ChallengeDetailPage(string path, IReadOnlyDictionary<string, string> parameters, Account rider)
        {
            if (path.StartsWith("GlobalChallengeDetailScreen"))
                return GlobalChallengePage(path, parameters, rider);
            // With no id (the app's show-long-term-challenge link) the current one, at the address asked.
            var longTermId = parameters.GetValueOrDefault("long-term-challenge-id");
            if (path == "LongTermChallengeDetailScreen" && (longTermId == null ? CurrentLongTermChallenge() : LongTermChallengeById(longTermId)) is { } longTermSeed)
            {
                var longTerm = new LongTermChallengeViewModelContractData { Data = LongTermChallenge(longTermSeed, rider), UnitSystem = rider.Profile.UnitSystem };
                return DetailPage(path, "long-term-challenge-id", longTermId, ContentEntityType.LongTermChallenge,
                    (ContentDataContainerType.Header, longTerm), (ContentDataContainerType.Buttons, longTerm));
            }
            if (path != "ChallengeDetailScreen" || ChallengeById(parameters.GetValueOrDefault("challenge-id") ?? "") is not { } seed)
                return null;
            var challenge = Challenge(seed, rider);
            var (signed, completed) = (challenge.UserStatus != ChallengeContractUserStatus.NotRegistered, challenge.UserStatus == ChallengeContractUserStatus.Unlocked);
            return DetailPage(path, "challenge-id", seed.Id, ContentEntityType.Challenge,
                (ContentDataContainerType.Header, new ChallengeHeaderViewModelContractData
                {
                    Title = challenge.Title, Description = challenge.Description, LogoUrl = challenge.Logo, IsSigned = signed, IsCompleted = completed,
                    StartDateTime = challenge.StartDateTime, EndDateTime = challenge.EndDateTime, RegisteredCount = challenge.RegisteredCount,
                    Experience = challenge.Experience, Coins = challenge.Coins, PartRewardsPreview = challenge.PartRewards.FirstOrDefault(),
                    ChallengeSegments = challenge.ChallengeSegments, IsCombo = challenge.IsCombo
                }),
                (ContentDataContainerType.Buttons, new ChallengeButtonsViewModelContractData
                {
                    Id = challenge.Id, StartDateTime = challenge.StartDateTime, EndDateTime = challenge.EndDateTime, IsSigned = signed,
                    IsCompleted = completed, ChallengeSegments = challenge.ChallengeSegments
                }));
        }

        /// <summary>
        /// The global challenge's page (GlobalChallengeDetailScreen: its header, its buttons, the
        /// progress through the stages, the special reward and the leaderboard, of friends only
        /// when asked), at the address it was asked at; or the leaderboard alone, at its own
        /// address (GlobalChallengeDetailScreen/Leaderboard), which reloads itself for friends
        /// only. Null at another path.
        /// </summary>
        private JsonObject GlobalChallengePage(string path, IReadOnlyDictionary<string, string> parameters, Account rider)
        {
            var global = GlobalChallenge(rider);
            var current = GlobalStageAt(DateTime.UtcNow);
            var contributed = current < 0 ? 0 : global.UserData.Stages[current].Meters;
            var friendsOnly = string.Equals(parameters.GetValueOrDefault("friends-only"), "true", StringComparison.OrdinalIgnoreCase);
            var board = GlobalChallengeLeaderboard(rider, friendsOnly);
            const string screen = "GlobalChallengeDetailScreen";
            JsonNode Part(string part, ContentEntityType entityType, ContentDataContainerType type, object data) =>
                DetailContainer(new ContentAddress { Path = screen + part, Parameters = new Dictionary<string, string>(parameters) }, entityType, type, data);
            var leaderboard = Part("/Leaderboard", ContentEntityType.GlobalChallengeLeaderboard, ContentDataContainerType.Tile, new GlobalChallengeLeaderboardViewModelContractData
            {
                WebUrl = global.WebUrl, Entries = board.Entries, UserEntry = board.UserEntry, ShowFriendsOnly = friendsOnly, UnitSystem = rider.Profile.UnitSystem
            });
            if (path == screen + "/Leaderboard")
                return leaderboard.AsObject();
            if (path != screen)
                return null;
            return DetailPage(new ContentAddress { Path = screen, Parameters = new Dictionary<string, string>(parameters) }, global.Title,
                    Part("", ContentEntityType.GlobalChallenge, ContentDataContainerType.Header, new GlobalChallengeHeaderViewModelContractData
                    {
                        Description = global.Description, LogoUrl = global.LogoUrl, StartDate = global.StartDate, EndDate = global.EndDate,
                        RegisteredUsersCount = global.RegisteredUsersCount, IsJoined = global.UserData.Joined
                    }),
                    Part("", ContentEntityType.GlobalChallenge, ContentDataContainerType.Buttons, new GlobalChallengeButtonsViewModelContractData
                    {
                        IsJoined = global.UserData.Joined, IsCompleted = global.UserData.Completed, WebUrl = global.WebUrl,
                        StageBadgeUrl = current < 0 ? null : global.Stages[current].BadgeUrl, MetersPerTierToQualify = global.MetersPerTierToQualify,
                        CurrentStageUserContributedMeters = contributed, UnitSystem = rider.Profile.UnitSystem
                    }),
                    Part("/Progress", ContentEntityType.GlobalChallengeProgress, ContentDataContainerType.Tile, new GlobalChallengeProgressViewModelContractData
                    {
                        CurrentMeters = global.CurrentMeters, Stages = global.Stages
                    }),
                    Part("/SpecialReward", ContentEntityType.GlobalChallengeSpecialReward, ContentDataContainerType.Tile, new GlobalChallengeSpecialRewardViewModelContractData
                    {
                        Joined = global.UserData.Joined, WebUrl = global.WebUrl, PromoReward = global.PromoReward, Stages = global.Stages,
                        UserCompletedStageIndices = global.UserData.Stages.Select((stage, index) => (stage, index)).Where(x => x.stage.Completed).Select(x => x.index).ToList()
                    }),
                    leaderboard);
        }

        /// <summary>
        /// A detail page at the screen's address (one id parameter, or none): its parts, each a data
        /// container of the entity's type.
        /// </summary>
        private static JsonObject DetailPage(string screen, string idParameter, string id, ContentEntityType entityType, params (ContentDataContainerType Type, object Data)[] parts)
        {
            var address = new ContentAddress { Path = screen, Parameters = id == null ? new Dictionary<string, string>() : new Dictionary<string, string> { [idParameter] = id } };
            return new JsonObject
            {
                ["Address"] = Node(address),
                ["CompositeContainerType"] = (int)ContentCompositeContainerType.Page,
                ["Preload"] = true,
                ["CanLoadMore"] = false,
                ["Containers"] = new JsonArray(parts.Select(part => (JsonNode)new JsonObject
                {
                    ["Address"] = Node(address),
                    ["EntityType"] = (int)entityType,
                    ["DataContainerType"] = (int)part.Type,
                    ["Data"] = System.Text.Json.JsonSerializer.SerializeToNode(part.Data, part.Data.GetType(), Replies.Json)
                }).ToArray())
            };
        }

        /// <summary>
        /// Registers the rider for a challenge not closed yet, or takes it back; false when closed.
        /// </summary>
        public bool RegisterForChallenge(SeededChallenge seed, Account rider, bool register)
        {
            lock (Gate)
            {
                if (DateTime.UtcNow >= seed.EndDateTime)
                    return false;
                seed.Registered.Remove(rider.Uid);
                if (register)
                    seed.Registered.Add(rider.Uid);
            }
            PushPageUpdated(rider.Uid, "ChallengeDetailScreen", "challenge-id", seed.Id);
            return true;
        }

        // ---- club challenges ----

        public SeededClubChallenge ClubChallengeById(string id) => Challenges.ClubChallenges.FirstOrDefault(c => c.Id == id);

        private static ClubChallengePhase PhaseOf(SeededClubChallenge seed, DateTime now) =>
            now < seed.PreparationPhaseAvailableFrom ? ClubChallengePhase.Upcoming
            : now < seed.RidingPhaseAvailableFrom ? ClubChallengePhase.Preparation
            : now < seed.RidingPhaseAvailableTo ? ClubChallengePhase.Riding
            : ClubChallengePhase.Finished;

        /// <summary>
        /// A club's locked goals in the challenge, each marked completed when its member rode it in
        /// the riding phase.
        /// </summary>
        private List<ClubChallengeMemberProgressContractData> ClubProgress(SeededClubChallenge seed, SocialGroup club)
        {
            var progress = seed.Progress.GetValueOrDefault(club.Id) ?? new List<ClubChallengeMemberProgressContractData>();
            foreach (var member in progress)
                foreach (var item in member.LockedItems)
                {
                    var ride = AccountByUid(member.FirebaseUid)?.Rides.Where(r => r.FinishedAt >= seed.RidingPhaseAvailableFrom && r.FinishedAt < seed.RidingPhaseAvailableTo)
                        .FirstOrDefault(r => item.ItemType == ClubChallengeItemType.Route ? r.RouteId?.ToString() == item.ItemId && r.WorkoutId == null : r.WorkoutId?.ToString() == item.ItemId);
                    (item.Completed, item.CompletionTime) = (ride != null, ride?.DurationSeconds);
                }
            return progress;
        }

        public ClubChallengeDetailContractData ClubChallenge(SeededClubChallenge seed, Account rider)
        {
            lock (Gate)
            {
                var now = DateTime.UtcNow;
                var club = ClubOf(rider);
                var progress = club == null ? new List<ClubChallengeMemberProgressContractData>() : ClubProgress(seed, club);
                var mine = progress.FirstOrDefault(p => p.FirebaseUid == rider.Uid);
                var locked = progress.SelectMany(p => p.LockedItems).ToList();
                var phase = PhaseOf(seed, now);
                var qualified = progress.Count(p => p.LockingCompleted) >= seed.Rules.MinActiveMembersToCompleteChallenge
                    && locked.Count >= seed.Rules.MinCountOfItemsLockedToCompleteChallenge;
                int Points(ClubChallengeLockedItemContractData item) => seed.Goals.FirstOrDefault(g => g.ItemId == item.ItemId && g.ItemType == item.ItemType)?.ClubPoints ?? 0;
                var rides = progress.SelectMany(p => p.LockedItems.Where(i => i.Completed).Select(i => AccountByUid(p.FirebaseUid)?.Rides
                    .FirstOrDefault(r => r.FinishedAt >= seed.RidingPhaseAvailableFrom && r.DurationSeconds == i.CompletionTime))).Where(r => r != null).ToList();
                return new ClubChallengeDetailContractData
                {
                    Id = seed.Id, Name = seed.Name, Description = seed.Description, LogoImageUrl = seed.LogoImageUrl, BackgroundImageUrl = seed.BackgroundImageUrl,
                    BannerBackgroundImageUrl = seed.BackgroundImageUrl, TinyBackgroundImageUrl = seed.BackgroundImageUrl,
                    AvailableFrom = seed.AvailableFrom, AvailableTo = seed.AvailableTo,
                    PreparationPhaseAvailableFrom = seed.PreparationPhaseAvailableFrom, PreparationPhaseAvailableTo = seed.PreparationPhaseAvailableTo,
                    RidingPhaseAvailableFrom = seed.RidingPhaseAvailableFrom, RidingPhaseAvailableTo = seed.RidingPhaseAvailableTo,
                    State = phase == ClubChallengePhase.Upcoming ? ClubChallengeState.Planned : phase == ClubChallengePhase.Preparation ? ClubChallengeState.Open
                        : phase == ClubChallengePhase.Riding ? ClubChallengeState.Running : ClubChallengeState.Closed,
                    Phase = phase, Rules = seed.Rules, GoalsCount = seed.Goals.Count, IsUserParticipating = club != null,
                    HasClubEnoughMembers = club != null && club.Members.Count >= seed.Rules.MinActiveMembersToCompleteChallenge,
                    MembersWithLockedItemsCount = progress.Count(p => p.LockedItems.Count > 0), GoalsLockedCount = locked.Count,
                    UserGoalsLockedCount = mine?.LockedItems.Count ?? 0, GoalsCompletedCount = locked.Count(i => i.Completed),
                    UserGoalsCompletedCount = mine?.LockedItems.Count(i => i.Completed) ?? 0, HasQualifiedForRidingPhase = qualified,
                    ClubPoints = locked.Sum(Points), TotalClubPoints = seed.Goals.Sum(g => g.ClubPoints), EarnedClubPoints = locked.Where(i => i.Completed).Sum(Points),
                    UserCoins = rider.Coins, UserPartRewards = new List<RewardAvatarPartContractData>(),
                    Goals = seed.Goals.Select(g => new ClubChallengeItemContractData
                    {
                        ItemId = g.ItemId, ItemType = g.ItemType, Experience = g.Experience, Coins = g.Coins, ClubPoints = g.ClubPoints,
                        Tile = ContentContract(Tile(g.ItemType == ClubChallengeItemType.Route ? new ContentItem { Route = int.Parse(g.ItemId) } : new ContentItem { Workout = int.Parse(g.ItemId) }, rider))
                    }).ToArray(),
                    MembersProgress = progress,
                    ProgressStats = new ClubChallengeProgressStatsContractData
                    {
                        CompletedDistanceMeters = rides.Sum(r => r.DistanceMeters), CompletedAscendedMeters = rides.Sum(r => r.AscendedMeters)
                    },
                    Pokes = seed.Pokes.Where(p => p.From == rider.Uid).Select(p => new ClubChallengePokeContractData { TargetFirebaseUid = p.To, PokedAt = p.At }).ToList()
                };
            }
        }

        /// <summary>
        /// A tile as the content's ContentContractData (the app types its data by the entity).
        /// </summary>
        private static ContentContractData ContentContract(JsonNode tile) => tile == null ? null : new ContentContractData
        {
            EntityType = (ContentEntityType)tile["EntityType"].GetValue<int>(),
            DataContainerType = (ContentDataContainerType)tile["DataContainerType"].GetValue<int>(),
            Data = tile["Data"]
        };

        /// <summary>
        /// Locks goals for the rider (within the rules' number) or unlocks them, or ends the
        /// rider's locking, in the preparation phase; the reason when the rider may not.
        /// </summary>
        public string LockClubChallengeItems(SeededClubChallenge seed, Account rider, IEnumerable<LockedItem> items, bool? lockItems)
        {
            lock (Gate)
            {
                var club = ClubOf(rider);
                if (club == null)
                    return "The rider is in no club.";
                if (PhaseOf(seed, DateTime.UtcNow) != ClubChallengePhase.Preparation)
                    return "Goals are locked in the preparation phase only.";
                if (!seed.Progress.ContainsKey(club.Id))
                    seed.Progress[club.Id] = new List<ClubChallengeMemberProgressContractData>();
                var mine = seed.Progress[club.Id].FirstOrDefault(p => p.FirebaseUid == rider.Uid);
                if (mine == null)
                    seed.Progress[club.Id].Add(mine = new ClubChallengeMemberProgressContractData { FirebaseUid = rider.Uid });
                if (lockItems == null)
                {
                    (mine.LockingCompleted, mine.LockingCompletedAt) = (true, DateTime.UtcNow);
                    return null;
                }
                foreach (var item in items)
                {
                    mine.LockedItems.RemoveAll(i => i.ItemId == item.ItemId && i.ItemType == item.ItemType);
                    if (lockItems == true)
                    {
                        if (seed.Goals.All(g => g.ItemId != item.ItemId || g.ItemType != item.ItemType))
                            return $"The goal {item.ItemId} is not one of the challenge's.";
                        mine.LockedItems.Add(new ClubChallengeLockedItemContractData { ItemId = item.ItemId, ItemType = item.ItemType, LockedAt = DateTime.UtcNow });
                    }
                }
                if (mine.LockedItems.Count > seed.Rules.MaxCountOfItemsLockedByUser)
                {
                    mine.LockedItems.RemoveRange(seed.Rules.MaxCountOfItemsLockedByUser, mine.LockedItems.Count - seed.Rules.MaxCountOfItemsLockedByUser);
                    return $"A rider locks {seed.Rules.MaxCountOfItemsLockedByUser} goals at most.";
                }
                return null;
            }
        }

        /// <summary>
        /// The rider pokes a club mate to lock goals; the club mate is notified.
        /// </summary>
        public string Poke(SeededClubChallenge seed, Account rider, string targetUid)
        {
            var club = ClubOf(rider);
            var target = AccountByUid(targetUid);
            if (club == null || target == null || club.Member(targetUid) == null)
                return "Only a club mate can be poked.";
            lock (Gate)
                seed.Pokes.Add(new Poke { From = rider.Uid, To = targetUid, At = DateTime.UtcNow });
            Notify(target, seed.Id, $"{rider.Profile.UserName} reminds you to lock your goals in {seed.Name}.", seed.LogoImageUrl, null,
                ("Show", "com.sydenor://show-club-challenge-detail?challenge-id=" + seed.Id));
            return null;
        }

        /// <summary>
        /// The clubs in the challenge, ranked by the goals they completed, then by the shortest
        /// riding time; and the rider's club among them.
        /// </summary>
        public ClubChallengeLeaderboardContractData ClubChallengeLeaderboard(SeededClubChallenge seed, Account rider, int offset, int limit)
        {
            lock (Gate)
            {
                var results = Groups.Where(g => g.IsClub && seed.Progress.ContainsKey(g.Id)).Select(club =>
                {
                    var completed = ClubProgress(seed, club).SelectMany(p => p.LockedItems).Where(i => i.Completed).ToList();
                    return new ClubChallengeLeaderboardItemContractData
                    {
                        ClubId = club.Id, Club = new ClubContractData { Id = club.Id, Name = club.Name, Tag = club.Tag, LogoUrl = club.LogoUrl, MembersCount = club.Members.Count },
                        CompletedCount = completed.Count, TimeSecondsSum = completed.Sum(i => i.CompletionTime ?? 0)
                    };
                }).OrderByDescending(r => r.CompletedCount).ThenBy(r => r.TimeSecondsSum).ToList();
                for (var i = 0; i < results.Count; i++)
                    results[i].Position = i + 1;
                var own = ClubOf(rider);
                return new ClubChallengeLeaderboardContractData
                {
                    Results = results.Skip(offset).Take(limit).ToList(), Total = results.Count, ClubResult = results.FirstOrDefault(r => r.ClubId == own?.Id)
                };
            }
        }

        // ---- the global challenge ----

        /// <summary>
        /// The stage running at the time: the challenge's time split in equal parts; -1 outside it.
        /// </summary>
        private int GlobalStageAt(DateTime time)
        {
            var global = Challenges.GlobalChallenge;
            if (time < global.StartDate || time >= global.EndDate)
                return -1;
            return (int)((time - global.StartDate).Ticks / ((global.EndDate - global.StartDate).Ticks / global.Stages.Count));
        }

        private (DateTime From, DateTime To) GlobalStageTime(int index)
        {
            var global = Challenges.GlobalChallenge;
            var length = (global.EndDate - global.StartDate).Ticks / global.Stages.Count;
            return (global.StartDate.AddTicks(length * index), global.StartDate.AddTicks(length * (index + 1)));
        }

        public GlobalChallengeContractData GlobalChallenge(Account rider)
        {
            lock (Gate)
            {
                var global = Challenges.GlobalChallenge;
                var current = GlobalStageAt(DateTime.UtcNow);
                var joined = global.Registered.Contains(rider.Uid);
                var claimed = global.Claimed.GetValueOrDefault(rider.Uid) ?? new List<string>();
                var userStages = global.Stages.Select((stage, index) =>
                {
                    var (from, to) = GlobalStageTime(index);
                    var meters = joined ? RidesBetween(rider, from, to).Sum(r => r.DistanceMeters) : 0;
                    return new GlobalChallengeUserStageContractData { Id = stage.Id, Meters = meters, Completed = meters >= stage.TargetMeters, RewardClaimed = claimed.Contains(stage.Id) };
                }).ToList();
                return new GlobalChallengeContractData
                {
                    Id = global.Id, Title = global.Title, Description = global.Description, ImageUrl = global.ImageUrl, LogoUrl = global.LogoUrl,
                    WebUrl = global.WebUrl, StartDate = global.StartDate, EndDate = global.EndDate, MetersPerTierToQualify = global.MetersPerTierToQualify,
                    CurrentMeters = global.Registered.Select(AccountByUid).Where(a => a != null).Sum(a => RidesBetween(a, global.StartDate, global.EndDate).Sum(r => r.DistanceMeters)),
                    RegisteredUsersCount = global.Registered.Count, GradientStartColor = global.GradientStartColor, GradientStopColor = global.GradientStopColor,
                    TrophyBadgeUrl = global.TrophyBadgeUrl, PromoReward = global.PromoReward, VirtualRewards = global.VirtualRewards,
                    RealRewards = global.RealRewards ?? new List<GlobalChallengeRealRewardsContractData>(),
                    Stages = global.Stages.Select((stage, index) => new GlobalChallengeStageContractData
                    {
                        Id = stage.Id, BadgeUrl = stage.BadgeUrl, TargetMeters = stage.TargetMeters, VirtualRewards = stage.VirtualRewards,
                        RealRewards = stage.RealRewards ?? new List<GlobalChallengeRealRewardsContractData>(),
                        State = index < current || current < 0 && DateTime.UtcNow >= global.EndDate ? GlobalChallengeStageStateContractType.Completed
                            : index == current ? GlobalChallengeStageStateContractType.Active : GlobalChallengeStageStateContractType.Locked
                    }).ToList(),
                    UserData = new GlobalChallengeUserContractData
                    {
                        Joined = joined, Stages = userStages, Completed = joined && userStages.All(s => s.Completed),
                        RewardClaimed = claimed.Contains(global.Id)
                    }
                };
            }
        }

        /// <summary>
        /// Registers the rider for the running global challenge; false once it is over.
        /// </summary>
        public bool RegisterForGlobalChallenge(Account rider)
        {
            lock (Gate)
            {
                var global = Challenges.GlobalChallenge;
                if (DateTime.UtcNow >= global.EndDate)
                    return false;
                if (!global.Registered.Contains(rider.Uid))
                    global.Registered.Add(rider.Uid);
            }
            PushContentUpdated(rider.Uid, new ContentAddress { Path = "GlobalChallengeDetailScreen" });
            return true;
        }

        /// <summary>
        /// Gives the rider the rewards of the stages completed (and of the whole challenge when all
        /// are) not claimed yet.
        /// </summary>
        public void ClaimGlobalChallenge(Account rider)
        {
            var data = GlobalChallenge(rider);
            lock (Gate)
            {
                var global = Challenges.GlobalChallenge;
                if (!global.Claimed.ContainsKey(rider.Uid))
                    global.Claimed[rider.Uid] = new List<string>();
                var claimed = global.Claimed[rider.Uid];
                foreach (var stage in data.UserData.Stages.Where(s => s.Completed && !s.RewardClaimed))
                {
                    var rewards = global.Stages.First(s => s.Id == stage.Id).VirtualRewards;
                    (rider.Coins, rider.Experience) = (rider.Coins + (rewards?.Coins ?? 0), rider.Experience + (rewards?.Experience ?? 0));
                    claimed.Add(stage.Id);
                }
                if (data.UserData.Completed && !data.UserData.RewardClaimed)
                {
                    (rider.Coins, rider.Experience) = (rider.Coins + (global.VirtualRewards?.Coins ?? 0), rider.Experience + (global.VirtualRewards?.Experience ?? 0));
                    claimed.Add(global.Id);
                }
            }
        }

        public GlobalChallengeLeaderboardContractData GlobalChallengeLeaderboard(Account rider, bool friendsOnly)
        {
            lock (Gate)
            {
                var global = Challenges.GlobalChallenge;
                var entries = global.Registered.Select(AccountByUid).Where(a => a != null && (!friendsOnly || a == rider || rider.Friends.Contains(a.Uid)))
                    .Select(a => new GlobalChallengeLeaderboardEntryContractData
                    {
                        FirebaseUid = a.Uid, UserName = a.Profile.UserName, AvatarUrl = a.Profile.ProfileImageUrl, Gender = a.Profile.Gender,
                        AgeGroup = a.Profile.Age == null ? null : $"{a.Profile.Age / 10 * 10}-{a.Profile.Age / 10 * 10 + 9}",
                        CountryCode = a.Profile.CountryCode, IsFriend = rider.Friends.Contains(a.Uid), Team = a.Profile.Club?.Name,
                        Distance = RidesBetween(a, global.StartDate, global.EndDate).Sum(r => r.DistanceMeters)
                    }).OrderByDescending(e => e.Distance).ToList();
                for (var i = 0; i < entries.Count; i++)
                    entries[i].Position = i + 1;
                return new GlobalChallengeLeaderboardContractData { Entries = entries, UserEntry = entries.FirstOrDefault(e => e.FirebaseUid == rider.Uid) };
            }
        }

        // ---- long-term challenges ----

        public LongTermChallengeContractData LongTermChallenge(SeededLongTermChallenge seed, Account rider)
        {
            lock (Gate)
            {
                var joined = seed.Registered.Contains(rider.Uid);
                var unlocks = seed.Stages.Select(s => s.UnlockDateUtc ?? seed.StartDate).Append(seed.EndDate).ToList();
                return new LongTermChallengeContractData
                {
                    Id = seed.Id, Title = seed.Title, Description = seed.Description, StartDate = seed.StartDate, EndDate = seed.EndDate,
                    RegisteredUsersCount = seed.Registered.Count, ImageUrl = seed.ImageUrl, MapImageUrl = seed.MapImageUrl,
                    CompletedStageBadgeUrl = seed.CompletedStageBadgeUrl, Stages = seed.Stages.Cast<LongTermChallengeStageContractData>().ToList(),
                    UserData = new LongTermChallengeUserContractData
                    {
                        HasJoined = joined,
                        Stages = seed.Stages.Select((stage, index) => new LongTermChallengeUserStageContractData
                        {
                            Id = stage.Id, HasCompleted = joined && DateTime.UtcNow >= unlocks[index]
                                && RidesBetween(rider, unlocks[index], unlocks[index + 1]).Any(r => r.RouteId?.ToString() == stage.TaskId)
                        }).ToList()
                    }
                };
            }
        }

        public SeededLongTermChallenge LongTermChallengeById(string id) => Challenges.LongTermChallenges.FirstOrDefault(c => c.Id == id);

        /// <summary>
        /// The long-term challenge running now (else the next one).
        /// </summary>
        public SeededLongTermChallenge CurrentLongTermChallenge() =>
            Challenges.LongTermChallenges.Where(c => c.EndDate > DateTime.UtcNow).OrderBy(c => c.StartDate).FirstOrDefault();

        public bool RegisterForLongTermChallenge(SeededLongTermChallenge seed, Account rider)
        {
            lock (Gate)
            {
                if (DateTime.UtcNow >= seed.EndDate)
                    return false;
                if (!seed.Registered.Contains(rider.Uid))
                    seed.Registered.Add(rider.Uid);
            }
            PushPageUpdated(rider.Uid, "LongTermChallengeDetailScreen", "long-term-challenge-id", seed.Id);
            // and the page with no id, which shows the current one
            PushContentUpdated(rider.Uid, new ContentAddress { Path = "LongTermChallengeDetailScreen" });
            return true;
        }

        // ---- quests ----

        public List<QuestContractData> Quests(Account rider)
        {
            lock (Gate)
                return Challenges.Quests.Select(quest =>
                {
                    var goals = quest.Goals.Select(g => new QuestGoalContractData
                    {
                        DeepLinkUrl = g.DeepLinkUrl,
                        IsCompleted = g.Kind switch
                        {
                            "ride" => rider.Rides.Count > 0,
                            "workout" => rider.Rides.Any(r => r.WorkoutId != null),
                            "friend" => rider.Friends.Count > 0,
                            "club" => ClubOf(rider) != null,
                            "event" => Events.Any(e => e.Registered.Contains(rider.Uid)),
                            _ => rider.AppActions.Contains(g.Kind)
                        }
                    }).ToList();
                    var claimed = rider.ClaimedQuests.Contains(quest.Id);
                    return new QuestContractData
                    {
                        Id = quest.Id, Title = quest.Title, Description = quest.Description, Experience = quest.Experience, Coins = quest.Coins,
                        BadgeToReward = quest.BadgeToReward, RewardItemId = quest.RewardItemId, Goals = goals, StartedAt = DateTime.UtcNow.Date,
                        IsClaimable = !claimed && goals.All(g => g.IsCompleted), UnlockedAt = claimed ? DateTime.UtcNow.Date : default
                    };
                }).ToList();
        }

        /// <summary>
        /// Gives the rider a claimable quest's coins, experience and item; false when it is not
        /// claimable.
        /// </summary>
        public bool ClaimQuest(Account rider, string id)
        {
            var quest = Quests(rider).FirstOrDefault(q => q.Id == id);
            lock (Gate)
            {
                if (quest?.IsClaimable != true)
                    return false;
                rider.ClaimedQuests.Add(id);
                (rider.Coins, rider.Experience) = (rider.Coins + quest.Coins, rider.Experience + quest.Experience);
                if (quest.RewardItemId != null)
                    rider.OwnedItems.Add(quest.RewardItemId);
            }
            PushContentUpdated(rider.Uid, new ContentAddress { Path = "QuestLogDetailScreen" });
            return true;
        }

        // ---- tiles ----

        /// <summary>
        /// The tile of a challenge, club challenge, long-term or global challenge or training plan
        /// item; null for another item.
        /// </summary>
        private JsonNode ChallengeTile(ContentItem item, Account rider)
        {
            if (item.Challenge != null && ChallengeById(item.Challenge) is { } seed)
            {
                var challenge = Challenge(seed, rider);
                return DataContainer("ChallengeDetailScreen", "challenge-id", seed.Id, ContentEntityType.Challenge, new ChallengeTileViewModelContractData
                {
                    Id = challenge.Id, Title = challenge.Title, LogoUrl = challenge.Logo, StartDateTime = challenge.StartDateTime, EndDateTime = challenge.EndDateTime,
                    RegisteredCount = challenge.RegisteredCount, Coins = challenge.Coins, Experience = challenge.Experience, UserStatus = challenge.UserStatus,
                    IsSigned = challenge.UserStatus != ChallengeContractUserStatus.NotRegistered, IsCompleted = challenge.UserStatus == ChallengeContractUserStatus.Unlocked,
                    IsCombo = challenge.IsCombo, ChallengeSegments = challenge.ChallengeSegments, PartRewardsPreview = challenge.PartRewards.FirstOrDefault()
                });
            }
            if (item.ClubChallenge != null && ClubChallengeById(item.ClubChallenge) is { } clubSeed)
            {
                var club = ClubChallenge(clubSeed, rider);
                return DataContainer("ClubChallengeDetailScreen", "club-challenge-id", club.Id, ContentEntityType.ClubChallenge, new ClubChallengeTileViewModelContractData
                {
                    Id = club.Id, Name = club.Name, Description = club.Description, LogoImageUrl = club.LogoImageUrl, BackgroundImageUrl = club.BackgroundImageUrl,
                    StartDate = club.AvailableFrom, CurrentPhaseEndDate = club.Phase == ClubChallengePhase.Preparation ? club.PreparationPhaseAvailableTo : club.RidingPhaseAvailableTo,
                    State = club.State, Phase = club.Phase, Rules = club.Rules, GoalsCount = club.GoalsCount, IsUserParticipating = club.IsUserParticipating,
                    HasClubEnoughMembers = club.HasClubEnoughMembers, MembersWithLockedItemsCount = club.MembersWithLockedItemsCount, GoalsLockedCount = club.GoalsLockedCount,
                    UserGoalsLockedCount = club.UserGoalsLockedCount, GoalsCompletedCount = club.GoalsCompletedCount, UserGoalsCompletedCount = club.UserGoalsCompletedCount,
                    HasQualifiedForRidingPhase = club.HasQualifiedForRidingPhase, ClubPoints = club.ClubPoints, EarnedClubPoints = club.EarnedClubPoints,
                    OnClickAction = new RemoteAppActionContractData { Type = RemoteAppActionType.Button, AppActionUrl = "com.sydenor://show-club-challenge-detail?challenge-id=" + club.Id }
                });
            }
            if (item.LongTermChallenge != null && LongTermChallengeById(item.LongTermChallenge) is { } longTermSeed)
            {
                var longTerm = LongTermChallenge(longTermSeed, rider);
                return DataContainer("LongTermChallengeDetailScreen", "long-term-challenge-id", longTerm.Id, ContentEntityType.LongTermChallenge,
                    new LongTermChallengeViewModelContractData { Data = longTerm, UnitSystem = rider.Profile.UnitSystem });
            }
            if (item.GlobalChallenge)
            {
                var global = GlobalChallenge(rider);
                var current = GlobalStageAt(DateTime.UtcNow);
                return DataContainer("GlobalChallengeDetailScreen", "challenge-id", global.Id, ContentEntityType.GlobalChallenge, new GlobalChallengeTileViewModelContractData
                {
                    Title = global.Title, ChallengeId = global.Id, ImageUrl = global.ImageUrl, LogoUrl = global.LogoUrl, Joined = global.UserData.Joined,
                    Finished = DateTime.UtcNow >= global.EndDate, RegisteredUsersCount = global.RegisteredUsersCount, CurrentMeters = global.CurrentMeters,
                    CurrentStageUserContributedMeters = current < 0 ? 0 : global.UserData.Stages[current].Meters,
                    MetersPerTierToQualify = global.MetersPerTierToQualify, Stages = global.Stages
                });
            }
            return PlanTile(item, rider);
        }
    }

    public sealed partial class Account
    {
        /// <summary>
        /// The ids of the quests whose rewards the rider claimed.
        /// </summary>
        public List<string> ClaimedQuests { get; set; } = new List<string>();
    }

    /// <summary>
    /// challenges.json: the challenges of each kind and the quests; days are counted from the
    /// server's start (a negative number is a day before it).
    /// </summary>
    public sealed class ChallengesCatalog
    {
        public List<SeededChallenge> Challenges { get; set; }
        public List<SeededClubChallenge> ClubChallenges { get; set; }
        public SeededGlobalChallenge GlobalChallenge { get; set; }
        public List<SeededLongTermChallenge> LongTermChallenges { get; set; }
        public List<SeededQuest> Quests { get; set; }
    }

    public sealed class SeededChallenge : ChallengeContractData
    {
        public int StartsInDays { get; set; }
        public int EndsInDays { get; set; }
        public List<string> Registered { get; set; } = new List<string>();
    }

    public sealed class SeededClubChallenge : ClubChallengeContractData
    {
        public int StartsInDays { get; set; }
        public int RidingStartsInDays { get; set; }
        public int EndsInDays { get; set; }
        public List<ClubChallengeItemContractData> Goals { get; set; } = new List<ClubChallengeItemContractData>();

        /// <summary>
        /// Each club's members' locked goals, by the club's id.
        /// </summary>
        public Dictionary<string, List<ClubChallengeMemberProgressContractData>> Progress { get; set; } = new Dictionary<string, List<ClubChallengeMemberProgressContractData>>();

        public List<Poke> Pokes { get; set; } = new List<Poke>();
    }

    public sealed class Poke
    {
        public string From { get; set; }
        public string To { get; set; }
        public DateTime At { get; set; }
    }

    public sealed class SeededGlobalChallenge : GlobalChallengeContractData
    {
        public int StartsInDays { get; set; }
        public int EndsInDays { get; set; }
        public List<string> Registered { get; set; } = new List<string>();

        /// <summary>
        /// The stages (and the challenge's id, for the final reward) each rider claimed.
        /// </summary>
        public Dictionary<string, List<string>> Claimed { get; set; } = new Dictionary<string, List<string>>();
    }

    public sealed class SeededLongTermChallenge : LongTermChallengeContractData
    {
        public int StartsInDays { get; set; }
        public int EndsInDays { get; set; }
        public new List<SeededLongTermStage> Stages { get; set; }
        public List<string> Registered { get; set; } = new List<string>();
    }

    public sealed class SeededLongTermStage : LongTermChallengeStageContractData
    {
        public int UnlocksInDays { get; set; }
    }

    /// <summary>
    /// A quest; each goal is of a kind: "ride", "workout", "friend", "club", "event" or an app action
    /// the app reports (its wire name, e.g. "trainerConnected").
    /// </summary>
    public sealed class SeededQuest : QuestContractData
    {
        public new List<SeededQuestGoal> Goals { get; set; }
    }

    public sealed class SeededQuestGoal
    {
        public string Kind { get; set; }
        public string DeepLinkUrl { get; set; }
    }
}
