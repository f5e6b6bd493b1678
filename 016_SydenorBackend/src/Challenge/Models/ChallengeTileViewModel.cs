/*
 * Turns challenge contracts into read-only models for challenge tiles. ChallengeItem is a snapshot
 * built either from a full challenge contract, where the joined and completed states come from the
 * user status, or from a tile contract that carries them as flags. Each segment becomes a
 * ChallengeSegmentItem, which clamps its progress to its target and formats target, value and unit
 * for display. ChallengeTileViewModel copies the tile contract's fields, builds its own
 * ChallengeItem from the same contract, and picks its tile analytics by whether an address is
 * given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Content.Response.Challenge;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Utils;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.Challenge.Models
{
    public class ChallengeItem
    {
        public string Id { get; }
        public DateTime DateFrom { get; }
        public DateTime DateTo { get; }
        /// <summary>
        /// Negative when DateTo precedes DateFrom, since neither constructor checks the order.
        /// </summary>
        public TimeSpan Duration => (this.DateTo - this.DateFrom);
        public string Title { get; }

        public string LogoUrl { get; }

        public int RacersCount { get; }

        public int Experience { get; }

        public IReadOnlyList<ChallengeSegmentItem> ChallengeSegments { get; }

        public int Coins { get; }

        public bool IsSigned { get; }

        public bool IsCompleted { get; }

        /// <summary>
        /// Set when the challenge is a combo of several goals.
        /// </summary>
        public bool IsCombo { get; }

        public SoldeTia.Bff.Model.Response.RewardAvatarPartContractData PartRewardsPreview { get; }

        public ChallengeItem(SoldeTia.Bff.Model.Response.ChallengeContractData container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("ChallengeItem cannot be created because container is null.");
            }

            this.Id = container.Id;
            this.DateFrom = container.StartDateTime;
            this.DateTo = container.EndDateTime;
            this.Title = container.Title;
            this.LogoUrl = container.Logo;
            this.RacersCount = container.RegisteredCount;
            this.Experience = container.Experience;
            this.Coins = container.Coins;
            // Any status but NotRegistered means the user has joined; Unlocked means the challenge
            // is done.
            this.IsSigned = container.UserStatus != SoldeTia.Bff.Model.Response.ChallengeContractUserStatus.NotRegistered;
            this.IsCompleted = container.UserStatus == SoldeTia.Bff.Model.Response.ChallengeContractUserStatus.Unlocked;
            // Only the first avatar part reward is kept as the preview; a null or empty list gives
            // null.
            this.PartRewardsPreview = container.PartRewards?.FirstOrDefault();
            this.IsCombo = container.IsCombo;
            // OrderBy on the bool puts unfinished segments before finished ones and, being stable,
            // keeps contract order within each group: [A done, B open, C open] becomes [B, C, A].
            // A null list becomes an empty read-only list.
            this.ChallengeSegments = container.ChallengeSegments == null
                ? new List<ChallengeSegmentItem>().AsReadOnly()
                : container.ChallengeSegments
                    .Select(ch => new ChallengeSegmentItem(ch))
                    .OrderBy(ch => ch.Finished)
                    .ToList().AsReadOnly();
        }

        /// <summary>
        /// The same snapshot from a challenge tile's contract, which carries the user's state as
        /// flags.
        /// </summary>
        public ChallengeItem(SoldeTia.Bff.Model.Content.Response.Challenge.ChallengeTileViewModelContractData data)
        {
            this.Id = data.Id;
            this.DateFrom = data.StartDateTime;
            this.DateTo = data.EndDateTime;
            this.Title = data.Title;
            this.LogoUrl = data.LogoUrl;
            this.RacersCount = data.RegisteredCount;
            this.Experience = data.Experience;
            this.Coins = data.Coins;
            this.IsSigned = data.IsSigned;
            this.IsCompleted = data.IsCompleted;
            this.PartRewardsPreview = data.PartRewardsPreview;
            this.IsCombo = data.IsCombo;
            this.ChallengeSegments = data.ChallengeSegments == null
                ? new List<ChallengeSegmentItem>().AsReadOnly()
                : data.ChallengeSegments
                    .Select(ch => new ChallengeSegmentItem(ch))
                    .OrderBy(ch => ch.Finished)
                    .ToList().AsReadOnly();
        }
    }

    public class ChallengeSegmentItem
    {
        /// <summary>
        /// A unit equal to this sends any non-distance segment to climb formatting in
        /// GetProgressParts.
        /// </summary>
        public const string Meters = "m";

        public ChallengeSegmentType SegmentType { get; private set; }
        public int RouteId { get; private set; }
        public int WorkoutId { get; private set; }
        public bool Finished { get; private set; }
        public string Unit { get; private set; }
        public double TargetValue { get; private set; }
        public double Value { get; private set; }

        public ChallengeSegmentItem(SoldeTia.Bff.Model.Response.ChallengeContractSegmentItemData segment)
        {
            if (segment == null)
            {
                throw new ArgumentNullException("ChallengeSegmentItem cannot be created because segment is null.");
            }

            this.Finished = segment.IsCompleted;
            this.SegmentType = ConvertToSegmentType(segment);
            this.Unit = segment.Unit;
            // Missing ids and a missing target default to 0; a target of 0 makes GetProgress
            // report no progress.
            this.RouteId = segment.RouteId ?? 0;
            this.WorkoutId = segment.WorkoutId ?? 0;
            this.TargetValue = segment.Target ?? 0;
            // Value is held between 0 and the target: with target 5000, a value of 6200 becomes
            // 5000 and a null value 0. A negative target makes Math.Clamp throw, since its minimum
            // would exceed its maximum.
            this.Value = Math.Clamp(segment.Value ?? 0, 0, this.TargetValue);
        }

        /// <summary>
        /// Any contract value without its own case maps to Attribute.
        /// </summary>
        static ChallengeSegmentType ConvertToSegmentType(SoldeTia.Bff.Model.Response.ChallengeContractSegmentItemData segment) =>
            segment.ContractSegmentType switch
            {
                SoldeTia.Bff.Model.Response.ChallengeContractSegmentType.Attribute => ChallengeSegmentType.Attribute,
                SoldeTia.Bff.Model.Response.ChallengeContractSegmentType.Time => ChallengeSegmentType.Time,
                SoldeTia.Bff.Model.Response.ChallengeContractSegmentType.Route => ChallengeSegmentType.Route,
                SoldeTia.Bff.Model.Response.ChallengeContractSegmentType.SingleDistance => ChallengeSegmentType.SingleDistance,
                SoldeTia.Bff.Model.Response.ChallengeContractSegmentType.Distance => ChallengeSegmentType.Distance,
                SoldeTia.Bff.Model.Response.ChallengeContractSegmentType.Workout => ChallengeSegmentType.Workout,
                _ => ChallengeSegmentType.Attribute
            };

        /// <summary>
        /// Route, SingleDistance and Workout segments report no partial progress.
        /// </summary>
        public bool IsProgressable() =>
            this.SegmentType switch
            {
                ChallengeSegmentType.Distance => true,
                ChallengeSegmentType.Time => true,
                ChallengeSegmentType.Attribute => true,
                _ => false,
            };

        /// <summary>
        /// The clamp keeps the ratio between 0 and 1: a value of 2500 against a target of 10000
        /// gives 0.25. A non-progressable segment or a target of 0 gives 0, which also avoids
        /// dividing by zero.
        /// </summary>
        public float GetProgress() => this.IsProgressable() && this.TargetValue > 0
            ? (float)(this.Value / this.TargetValue)
            : 0f;

        /// <summary>
        /// Checks run in order: a Distance segment uses distance formatting whatever its unit, any
        /// other segment in "m" uses climb formatting, Time comes next, and the rest fall back to
        /// plain numbers with the contract unit.
        /// </summary>
        public (string targetValue, string value, string unit) GetProgressParts(UnitSystem unitSystem)
        {
            if (this.SegmentType == ChallengeSegmentType.Distance)
            {
                // Parts 0, 1 and 2 are returned as target, value and unit, in the tuple's order.
                string[] formattedParts = Units.FormatDistanceParts(unitSystem, TargetValue, this.Value);
                return (formattedParts[0], formattedParts[1], formattedParts[2]);
            }

            if (this.Unit == ChallengeSegmentItem.Meters)
            {
                string[] formattedParts = Units.FormatClimbParts(unitSystem, TargetValue, this.Value);
                return (formattedParts[0], formattedParts[1], formattedParts[2]);
            }

            // A Time segment whose unit is "m" never reaches this branch, because the climb branch
            // above takes it.
            if (this.SegmentType == ChallengeSegmentType.Time)
            {
                string parsedValue = TimeFormatter.Format(Value, TimeFormat.VerboseHoursMinutesSpaced);
                string parsedTarget = TimeFormatter.Format(TargetValue, TimeFormat.VerboseHoursMinutesSpaced);
                // The unit slot is a single space here, not the contract's unit.
                return (parsedTarget, parsedValue, " ");
            }

            // ToString with no arguments uses the current culture, so decimal separators follow
            // the device locale.
            return (this.TargetValue.ToString(), this.Value.ToString(), this.Unit);
        }
    }

    /// <summary>
    /// The tile-level copy of a challenge; its segment list and Data.ChallengeSegments are built
    /// separately from the same contract, so they hold distinct objects.
    /// </summary>
    public class ChallengeTileViewModel: BaseTileViewModel
    {
        public string Id { get; }
        public string Title { get; }
        public string LogoUrl { get; }
        public DateTime StartDateTime { get; }
        public DateTime EndDateTime { get; }
        public int RegisteredCount { get; }
        public bool IsSigned { get; }
        public bool IsCompleted { get; }
        public int Coins { get; }
        public int Experience { get; }

        public SoldeTia.Bff.Model.Response.RewardAvatarPartContractData PartRewardsPreview { get; }

        public IReadOnlyList<ChallengeSegmentItem> ChallengeSegments { get; }

        /// <summary>
        /// The challenge itself, as the tiles read it.
        /// </summary>
        public ChallengeItem Data { get; }
        
        public override ITileAnalyticsData Analytics { get; }

        public ChallengeTileViewModel(
            SoldeTia.Bff.Model.Content.Response.Challenge.ChallengeTileViewModelContractData data,
            IAddressable address = null)
            : base(EnsureNotNull(data).Context, data.OnClickAction)
        {
            this.Id = data.Id;
            this.Title = data.Title;
            this.LogoUrl = data.LogoUrl;
            this.StartDateTime = data.StartDateTime;
            this.EndDateTime = data.EndDateTime;
            this.RegisteredCount = data.RegisteredCount;
            this.IsSigned = data.IsSigned;
            this.IsCompleted = data.IsCompleted;
            this.Coins = data.Coins;
            this.Experience = data.Experience;
            this.PartRewardsPreview = data.PartRewardsPreview;
            this.ChallengeSegments = data.ChallengeSegments == null
                ? new List<ChallengeSegmentItem>().AsReadOnly()
                : data.ChallengeSegments
                    .Select(ch => new ChallengeSegmentItem(ch))
                    .OrderBy(ch => ch.Finished)
                    .ToList().AsReadOnly();
            // Data is built from the same contract through ChallengeItem's tile-contract
            // constructor, so its fields match this view model's.
            this.Data = new ChallengeItem(data);
            
            // With no address, analytics use the "challenge" type and this tile's id; a given
            // address replaces both.
            this.Analytics = address == null
                ? new TileAnalyticsData("challenge", this.Id)
                : new AddressableTileAnalyticsData(address);
        }

        private static SoldeTia.Bff.Model.Content.Response.Challenge.ChallengeTileViewModelContractData EnsureNotNull(
            SoldeTia.Bff.Model.Content.Response.Challenge.ChallengeTileViewModelContractData data) =>
            data ?? throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
    }
}
