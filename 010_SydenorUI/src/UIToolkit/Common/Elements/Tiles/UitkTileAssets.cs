/*
 * Keeps the UI Toolkit templates (VisualTreeAsset) for each tile kind and size, assigned in the
 * Unity inspector on a single scene component, and hands them out through static getters that read
 * the one instance registered in Awake. Most getters switch on TileSizeType and throw
 * ArgumentOutOfRangeException for a size that has no template, while a few ignore the size and
 * return their only template. CreateFromViewModel picks a concrete Tile class from the view
 * model's runtime type, and any exception while building it becomes a NotImplementedTile. Every
 * static member except TileAnalyticsEnabled reads through the instance, so Awake must have run
 * before any tile is requested.
 */
using System;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Event.Invitation.Model;
using UnityEngine;
using UnityEngine.UIElements;
using Caliburn.Micro;
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.UI.Common;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.Backend.NewContent.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.RouteCollection.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.QuestLog.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Community.Model;
using Sydenor.Backend.TrainingPlan.Model;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Workout.WorkoutCollection.Model;
using PeldaRia.UI.Controller;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    /// <summary>
    /// A scene component used as a singleton: the serialized fields hold the data, and the static
    /// members below give callers access without a reference to the component.
    /// </summary>
    public class UitkTileAssets : MonoBehaviourWithLog
    {
        /// <summary>
        /// Assigned only in Awake; each static getter dereferences it directly, so calling one
        /// before Awake has run fails on a null instance.
        /// </summary>
        private static UitkTileAssets instance;

        /// <summary>
        /// Passed as the parameter name of the ArgumentException thrown for an unhandled view model
        /// type; CreateFromViewModel catches that exception and returns a NotImplementedTile
        /// instead.
        /// </summary>
        public const string TileNotImplementedKey = "uitk_tile_not_implemented";

        /// <summary>
        /// The size of tiles in result grids that set none of their own.
        /// </summary>
        public const TileSizeType DefaultSizeType = TileSizeType.Large;

        /// <summary>
        /// Lazy cache for the feature flag: null means the flag has not been read yet, and a value
        /// means it has been read and is reused.
        /// </summary>
        private bool? tileAnalyticsEnabled;

        /// <summary>
        /// Returns false while no instance is registered, and in that case caches nothing, so a
        /// later call after Awake still reads the real flag.
        /// </summary>
        public static bool TileAnalyticsEnabled
        {
            get
            {
                if (instance == null)
                {
                    return false;
                }
                
                // The ref local aliases the instance field, so the assignment inside ?? writes
                // into the field itself. On the first call the cache is null, the flag is fetched
                // from IoC and stored, and later calls return the stored value, so a change to the
                // flag afterwards is not seen by this instance.
                ref var boolCache = ref instance.tileAnalyticsEnabled;
                return
                    (boolCache ?? (boolCache = IoC.Get<IFeatureFlagManager>()
                        .GetBool(FeatureFlag.TileViewAnalytics))).Value;
            }
        }

        #region Tiles

        /// <summary>
        /// Each field is set in the inspector; the suffix in a field name is the tile size the
        /// template is drawn for, and the getters below map a TileSizeType to the matching field.
        /// </summary>
        [Header("Tiles")]
        [SerializeField]
        private VisualTreeAsset routeTileHuge;
        [SerializeField]
        private VisualTreeAsset routeTileLarge;
        [SerializeField]
        private VisualTreeAsset workoutTileHuge;
        [SerializeField]
        private VisualTreeAsset workoutTileLarge;
        [SerializeField]
        private VisualTreeAsset trainingPlanTileHuge;
        [SerializeField]
        private VisualTreeAsset trainingPlanTileLarge;
        [SerializeField]
        private VisualTreeAsset challengeTileHuge;
        [SerializeField]
        private VisualTreeAsset challengeTileLarge;
        [SerializeField]
        private VisualTreeAsset challengeTileMedium;
        [SerializeField]
        private VisualTreeAsset longTermChallengeTileHuge;
        [SerializeField]
        private VisualTreeAsset globalChallengeTileHuge;
        [SerializeField]
        private VisualTreeAsset achievementTileLarge;
        [SerializeField]
        private VisualTreeAsset achievementTileMedium;
        [SerializeField]
        private VisualTreeAsset eventTileHuge;
        [SerializeField]
        private VisualTreeAsset eventTileLarge;
        [SerializeField]
        private VisualTreeAsset rewardTileHuge;
        [SerializeField]
        private VisualTreeAsset garageItemTileLarge;
        [SerializeField]
        private VisualTreeAsset routeCollectionTileSmall;
        [SerializeField]
        private VisualTreeAsset workoutCollectionTileSmall;
        [SerializeField]
        private VisualTreeAsset showMoreTileHuge;
        [SerializeField]
        private VisualTreeAsset showMoreTileLarge;
        [SerializeField]
        private VisualTreeAsset showMoreTileSmall;
        [SerializeField]
        private VisualTreeAsset exploreSydenorTileHuge;
        [SerializeField]
        private VisualTreeAsset achievementRewardTileHuge;
        [SerializeField]
        private VisualTreeAsset customTileSmall;
        [SerializeField]
        private VisualTreeAsset promoTileHuge;
        [SerializeField]
        private VisualTreeAsset promoTileLarge;
        [SerializeField]
        private VisualTreeAsset friendTile;
        [SerializeField]
        private VisualTreeAsset segmentLeaderboardTile;
        [SerializeField] 
        private VisualTreeAsset personalFeedTile;
        [SerializeField]
        private VisualTreeAsset personalFeedSpecialChallengeTile;
        [SerializeField]
        private VisualTreeAsset clubTileLarge;
        [SerializeField]
        private VisualTreeAsset clubTileSmall;
        [SerializeField]
        private VisualTreeAsset communityTileLarge;
        [SerializeField]
        private VisualTreeAsset clubChallengeTile;
        [SerializeField]
        private VisualTreeAsset clubChallengeTileTiny;
        [SerializeField]
        private VisualTreeAsset clubSearchTile;
        [SerializeField]
        private VisualTreeAsset globalChallengeStageTile;
        [SerializeField]
        private VisualTreeAsset weeklyGoalsTile;


        /// <summary>
        /// Route tiles exist in Large and Huge only; Medium, Small or any other size throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static VisualTreeAsset GetRouteTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Large => instance.routeTileLarge,
                TileSizeType.Huge => instance.routeTileHuge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Same mapping as routes: Large and Huge are accepted, any other size throws.
        /// </summary>
        public static VisualTreeAsset GetWorkoutTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Large => instance.workoutTileLarge,
                TileSizeType.Huge => instance.workoutTileHuge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Training plans likewise have only Large and Huge templates.
        /// </summary>
        public static VisualTreeAsset GetTrainingPlanTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Large => instance.trainingPlanTileLarge,
                TileSizeType.Huge => instance.trainingPlanTileHuge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// The one tile kind here with three sizes besides show-more: Large, Huge and Medium, with
        /// Small, Tiny or PersonalFeed throwing.
        /// </summary>
        public static VisualTreeAsset GetChallengeTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Large => instance.challengeTileLarge,
                TileSizeType.Huge => instance.challengeTileHuge,
                TileSizeType.Medium => instance.challengeTileMedium,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Only Huge has a template; every other size throws.
        /// </summary>
        public static VisualTreeAsset GetGlobalChallengeTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Huge => instance.globalChallengeTileHuge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Only Huge is accepted, as for global challenges.
        /// </summary>
        public static VisualTreeAsset GetLongTermChallengeTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Huge => instance.longTermChallengeTileHuge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Achievements have Medium and Large but no Huge, so Huge throws here.
        /// </summary>
        public static VisualTreeAsset GetAchievementTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Medium => instance.achievementTileMedium,
                TileSizeType.Large => instance.achievementTileLarge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Large and Huge, each mapped to its own event template.
        /// </summary>
        public static VisualTreeAsset GetEventTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Large => instance.eventTileLarge,
                TileSizeType.Huge => instance.eventTileHuge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// The size is optional and ignored; the Huge reward template is returned for any value.
        /// </summary>
        public static VisualTreeAsset GetRewardTile(TileSizeType _ = default)
        {
            return instance.rewardTileHuge;
        }

        /// <summary>
        /// Only Large is accepted.
        /// </summary>
        public static VisualTreeAsset GetGarageItemTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Large => instance.garageItemTileLarge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Only Huge is accepted.
        /// </summary>
        public static VisualTreeAsset GetExploreSydenorTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Huge => instance.exploreSydenorTileHuge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Only Huge is accepted.
        /// </summary>
        public static VisualTreeAsset GetAchievementRewardTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Huge => instance.achievementRewardTileHuge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Custom tiles have only a Small template.
        /// </summary>
        public static VisualTreeAsset GetCustomTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Small => instance.customTileSmall,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Large and Huge, each mapped to its own promo template.
        /// </summary>
        public static VisualTreeAsset GetPromoTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Large=> instance.promoTileLarge,
                TileSizeType.Huge=> instance.promoTileHuge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Accepts only the PersonalFeed size; any regular grid size throws.
        /// </summary>
        public static VisualTreeAsset GetPersonalFeedTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.PersonalFeed=> instance.personalFeedTile,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }
        
        /// <summary>
        /// Same rule as GetPersonalFeedTile: only PersonalFeed is accepted.
        /// </summary>
        public static VisualTreeAsset GetPersonalFeedSpecialChallengeTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.PersonalFeed=> instance.personalFeedSpecialChallengeTile,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }
        
        /// <summary>
        /// The size is ignored; there is a single friend template.
        /// </summary>
        public static VisualTreeAsset GetFriendTile(TileSizeType _)
        {
            return instance.friendTile;
        }

        /// <summary>
        /// Huge, Large and Small each have a template; Medium, Tiny and PersonalFeed throw.
        /// </summary>
        public static VisualTreeAsset GetShowMoreTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Huge => instance.showMoreTileHuge,
                TileSizeType.Large => instance.showMoreTileLarge,
                TileSizeType.Small => instance.showMoreTileSmall,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// The size is ignored; the Small collection template is returned for any value.
        /// </summary>
        public static VisualTreeAsset GetWorkoutCollectionTile(TileSizeType _)
        {
            return instance.workoutCollectionTileSmall;
        }

        /// <summary>
        /// The size is optional and ignored, returning the Small route collection template.
        /// </summary>
        public static VisualTreeAsset GetRouteCollectionTile(TileSizeType _ = default)
        {
            return instance.routeCollectionTileSmall;
        }

        /// <summary>
        /// Takes no size because segment leaderboard tiles have a fixed size, which GetTileSize
        /// reads from SegmentLeaderboardTile.TileSize.
        /// </summary>
        public static VisualTreeAsset GetSegmentLeaderboardTile()
        {
            return instance.segmentLeaderboardTile;
        }

        /// <summary>
        /// Small and Large are accepted; any other size throws.
        /// </summary>
        public static VisualTreeAsset GetClubTile(TileSizeType type)
        {
            return type switch
            {
                TileSizeType.Small => instance.clubTileSmall,
                TileSizeType.Large => instance.clubTileLarge,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }
        
        /// <summary>
        /// Takes no size; the Large community template is the only one.
        /// </summary>
        public static VisualTreeAsset GetCommunityTile()
        {
            return instance.communityTileLarge;
        }

        /// <summary>
        /// Tiny has a layout of its own; every other size shares one template.
        /// </summary>
        public static VisualTreeAsset GetClubChallengeTile(TileSizeType type)
        {
            // For example Tiny returns the tiny template, while Large, Huge or even PersonalFeed
            // all return the shared template, so this getter never throws.
            return type == TileSizeType.Tiny ? instance.clubChallengeTileTiny : instance.clubChallengeTile;
        }

        public static VisualTreeAsset GetClubSearchTile()
        {
            return instance.clubSearchTile;
        }

        /// <summary>
        /// The size is ignored; there is a single stage template.
        /// </summary>
        public static VisualTreeAsset GetGlobalChallengeStageTile(TileSizeType _)
        {
            return instance.globalChallengeStageTile;
        }

        /// <summary>
        /// The size is ignored; there is a single weekly goals template.
        /// </summary>
        public static VisualTreeAsset GetWeeklyGoalsTile(TileSizeType _)
        {
            return instance.weeklyGoalsTile;
        }

        #endregion


        #region Helpers

        /// <summary>
        /// Builds the Tile for a view model at the requested size, returning a NotImplementedTile
        /// instead of throwing when the model is unsupported or construction fails.
        /// </summary>
        public static Tile CreateFromViewModel(BaseTileViewModel model, TileSizeType type)
        {
            try
            {
                // Arms are tried top to bottom. The guarded PersonalFeed arms must stay above the
                // unguarded arms for the same types; otherwise a RouteTileViewModel at
                // PersonalFeed size would match the RouteTile arm first. Model types without a
                // PersonalFeed arm, such as TrainingPlanTileViewModel, go to their usual tile even
                // at PersonalFeed size. A null model matches no type pattern, reaches the discard
                // arm, and model.GetType() then throws, which is caught below.
                return model switch
                {
                    RouteTileViewModel tileModel when type is TileSizeType.PersonalFeed => new PersonalFeedTile(type,
                        tileModel),
                    WorkoutTileViewModel tileModel when type is TileSizeType.PersonalFeed => new PersonalFeedTile(
                        type, tileModel),
                    EventTileViewModel tileModel when type is TileSizeType.PersonalFeed => new PersonalFeedTile(
                        type, tileModel),
                    ChallengeTileViewModel tileModel when type is TileSizeType.PersonalFeed => new PersonalFeedTile(
                        type, tileModel),
                    LongTermChallengeViewModel tileModel when type is TileSizeType.PersonalFeed => new PersonalFeedTile(
                        type, tileModel),
                    GlobalChallengeViewModel tileModel when type is TileSizeType.PersonalFeed => new PersonalFeedTile(
                        type, tileModel),

                    RouteTileViewModel tileModel => new RouteTile(type, tileModel),
                    WorkoutTileViewModel tileModel => new WorkoutTile(type, tileModel),
                    TrainingPlanTileViewModel tileModel => new TrainingPlanTile(type, tileModel),
                    ChallengeTileViewModel tileModel => new ChallengeTile(type, tileModel),
                    ClubChallengeTileViewModel tileModel => new ClubChallengeTile(type, tileModel),
                    RewardTileViewModel tileModel => new RewardTile(tileModel),
                    EventInvitationTileViewModel tileModel => new EventTile(type, tileModel),
                    EventTileViewModel tileModel => new EventTile(type, tileModel),
                    RouteCollectionTileViewModel tileModel => new RouteCollectionTile(tileModel),
                    WorkoutCollectionTileViewModel tileModel => new WorkoutCollectionTile(type, tileModel),
                    RouteSegmentLeaderboardTileViewModel tileModel => new SegmentLeaderboardTile(tileModel),
                    AddressRedirectionViewModel tileModel => new ShowMoreTile(type, tileModel),
                    LongTermChallengeViewModel tileModel => new LongTermChallengeTile(type, tileModel),
                    QuestLogViewModel tileModel => new ExploreSydenorTile(type, tileModel),
                    CustomTileViewModel tileModel => new CustomTile(type, tileModel),
                    AchievementTileViewModel tileModel => new AchievementTile(type, tileModel),
                    GlobalChallengeViewModel tileModel => new GlobalChallengeTile(type, tileModel),
                    PromoTileViewModel tileModel => new PromoTile(type, tileModel),
                    GarageItemViewModel tileModel => new GarageItemTile(type, tileModel),
                    AchievementRewardTileViewModel tileModel => new AchievementRewardTile(type, tileModel),
                    ClubTileViewModel tileModel => new ClubTile(type, tileModel),
                    CommunityTileViewModel tileModel => new CommunityTile(tileModel),
                    FriendViewModel tileModel => new FriendTile( type, tileModel),
                    _ => throw new ArgumentException(
                        $"Tile model type {model.GetType()} is not handled!", TileNotImplementedKey)
                };
            }
            catch (Exception e)
            {
                // Catches any exception, whether from the discard arm or from a tile constructor,
                // and wraps it with the requested size and the model, so the caller always
                // receives a Tile for each model.
                return new NotImplementedTile(type, model, e);
            }
        }

        /// <summary>
        /// Segment leaderboard tiles report their own fixed size whatever size is requested; every
        /// other model uses the size defined for the TileSizeType through GetSize.
        /// </summary>
        public static Vector2 GetTileSize(BaseTileViewModel model, TileSizeType type)
        {
            return model switch
            {
                RouteSegmentLeaderboardTileViewModel => SegmentLeaderboardTile.TileSize,
                _ => type.GetSize()
            };
        }

        /// <summary>
        /// Returns the overlay template kept under the Components header, which is separate from
        /// the tile templates.
        /// </summary>
        public static VisualTreeAsset GetCollectionEditOverlay()
        {
            return instance.collectionEditOverlay;
        }

        [Header("Components")]
        [SerializeField]
        private VisualTreeAsset collectionEditOverlay;

        #endregion

        /// <summary>
        /// Unity calls Awake when the component loads. The check runs before the assignment, so a
        /// second component throws and the first one stays registered.
        /// </summary>
        private void Awake()
        {
            if (instance != null)
            {
                throw new InvalidOperationException("Creating more than one instance of UitkTileAssets singleton is not allowed.");
            }
            
            instance = this;
        }
    }
}
