/*
 * Plain data models with no logic: a challenge, the current user's registration and completion
 * state for it, and that user's list of segments, each with an optional target and value in a
 * unit.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Challenge.Models
{
    public class ChallengeData
    {
        public string Id { get; set; } = null!;
        public string ChallengeId { get; set; } = null!;
        public string? Description { get; set; }
        public DateTime EndDateTime { get; set; }
        public int? Coins { get; set; }
        public int? Experience { get; set; }
        public string? Links { get; set; }
        public string? Logo { get; set; }
        public DateTime? PublishedAt { get; set; }
        public int RegisteredCount { get; set; }
        public DateTime StartDateTime { get; set; }
        public ChallengeState State { get; set; }
        public string Title { get; set; } = null!;
        /// <summary>
        /// Starts as an empty instance, so Registered and Completed read false without a null check
        /// until a caller assigns something else.
        /// </summary>
        public UserChallenge UserChallenge { get; set; } = new();
    }

    public class UserChallenge
    {
        public string Id { get; set; } = null!;
        public bool Registered { get; set; }
        public bool Completed { get; set; }
        /// <summary>
        /// Null when no segment list was supplied, so readers must handle a missing list as well as
        /// an empty one.
        /// </summary>
        public List<ChallengeSegment>? Segments { get; set; }
    }

    public class ChallengeSegment
    {
        public int? Id { get; set; }
        public string Title { get; set; } = null!;
        public ChallengeSegmentType Type { get; set; }
        public int? RouteId { get; set; }
        public int? WorkoutId { get; set; }
        public bool IsRoute { get; set; }
        /// <summary>
        /// Target and Value are both nullable and share the segment's Unit, so a segment may carry
        /// either, both or neither.
        /// </summary>
        public int? Target { get; set; }
        public int? Value { get; set; }
        public string Unit { get; set; } = null!;
        public bool Completed { get; set; }
    }
}
