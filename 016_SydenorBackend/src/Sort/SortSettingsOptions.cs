/*
 * Describes which sort keys a list offers, its default key and order, and display texts for the
 * keys. It is built from a key list or from a server sort-options contract. SortSettings reads its
 * defaults and asks its static helpers which orders a key allows. Key constants and ready-made
 * option sets for routes, workouts and club-challenge routes sit here. Their texts come from the
 * built-in translation bundles unless the options carry their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Translation;
using JetBrains.Annotations;

namespace Sydenor.Backend.Sort
{
	public class SortSettingsOptions
	{
		public SortOrder DefaultSortOrder { get; }
		public string DefaultSortKey { get; }

		/// <summary>
		/// Null when built by the first constructor, so GetSortKeyText then falls back to the
		/// built-in bundles.
		/// </summary>
		private readonly IReadOnlyDictionary<string, string> sortKeyTexts;

		/// <summary>
		/// The empty check runs before nulls are filtered out, so a list of only nulls passes and
		/// leaves SupportedSortKeys empty. defaultSortKey is not checked against the list.
		/// </summary>
		public SortSettingsOptions(List<string> sortKeys, string defaultSortKey = null, SortOrder defaultSortOrder = SortOrder.Descending)
		{
			if (sortKeys == null || sortKeys.Count == 0)
            {
                throw new ArgumentException("Sort key values cannot be null or empty", nameof(sortKeys));
            }
            SupportedSortKeys = sortKeys.Where(x => x != null).ToList();
            DefaultSortKey = defaultSortKey;
            DefaultSortOrder = defaultSortOrder;
            sortKeyTexts = null;
        }

		/// <summary>
		/// Same as the first constructor but keeps the given key texts, which may be null.
		/// </summary>
		public SortSettingsOptions(List<string> sortKeys, IReadOnlyDictionary<string, string> sortKeyTexts, string defaultSortKey = null, SortOrder defaultSortOrder = SortOrder.Descending)
		{
			if (sortKeys == null || sortKeys.Count == 0)
            {
                throw new ArgumentException("Sort key values cannot be null or empty", nameof(sortKeys));
            }
            SupportedSortKeys = sortKeys.Where(x => x != null).ToList();
            DefaultSortKey = defaultSortKey;
            DefaultSortOrder = defaultSortOrder;
            this.sortKeyTexts = sortKeyTexts;
        }

		/// <summary>
		/// Example: options rating (IsDefault, text "Top"), rating (text "Best") and distance
		/// (empty text) give keys rating, rating, distance, with duplicates kept. The default key
		/// is rating, and the only text is rating to "Top", since empty texts are skipped and the
		/// first text per key wins.
		/// </summary>
		public SortSettingsOptions(SortOptionsContractData data)
		{
			if (data?.Options is not { Count: > 0 })
			{
				throw new ArgumentException("Sort options must contain at least one option", nameof(data));
			}

			SupportedSortKeys = data.Options.Select(o => o.SortKey).Where(k => k != null).ToList();
			DefaultSortKey = data.Options.FirstOrDefault(o => o.IsDefault)?.SortKey;
			// A missing or unrecognised DefaultOrder string becomes Descending.
			DefaultSortOrder = data.DefaultOrder.ToSortOrder(SortOrder.Descending);
			sortKeyTexts = data.Options
				.Where(o => o.SortKey != null && !string.IsNullOrEmpty(o.Text))
				.GroupBy(o => o.SortKey)
				.ToDictionary(g => g.Key, g => g.First().Text);
		}

		public IReadOnlyList<string> SupportedSortKeys { get; }

		/// <summary>
		/// Falls back to the key's text from the built-in bundles, so a null key gives null.
		/// </summary>
		public string GetSortKeyText(string sortKey) => GetSortKeyText(sortKey, sortKeyTexts);

		/// <summary>
		/// The key's text among the given texts, else from the built-in bundles; a key neither has
		/// gives the key itself, so a null key gives null.
		/// </summary>
		public static string GetSortKeyText(string sortKey, IReadOnlyDictionary<string, string> sortKeyTexts = null) =>
			sortKey != null && sortKeyTexts != null && sortKeyTexts.TryGetValue(sortKey, out var text) ? text : sortKey switch
			{
				RouteSortKeys.Rating => I18n.Get("SortOrderTypeRating"),
				RouteSortKeys.Distance => I18n.Get("SortOrderTypeDistance"),
				RouteSortKeys.Duration or ClubChallengeRouteSortKeys.EstimatedTime => I18n.Get("SortOrderTypeEstimatedTime"),
				RouteSortKeys.Elevation => I18n.Get("SortOrderTypeElevationSimple"),
				RouteSortKeys.OnlineRiders => I18n.Get("SortOrderTypeOnlineRiders"),
				RouteSortKeys.Name => I18n.Get("SortOrderTypeName"),
				RouteSortKeys.DatePublished => I18n.Get("SortOrderTypeDatePublished"),
				RouteSortKeys.Custom => I18n.Get("SortOrderTypeCustom"),
				WorkoutSortKeys.Duration => I18n.Get("SortOrderTypeDuration"),
				WorkoutSortKeys.Difficulty => I18n.Get("SortOrderTypeDifficulty"),
				WorkoutSortKeys.Latest => I18n.Get("SortOrderTypeLatest"),
				ClubChallengeRouteSortKeys.Availability => I18n.Get("SortOrderTypeAvailability"),
				_ => sortKey
			};

		/// <summary>
		/// Shared read-only arrays returned by GetSupportedOrders; SortSettings falls back to the
		/// first entry of each.
		/// </summary>
		private static readonly IReadOnlyList<SortOrder> AllSortOrders = new[] { SortOrder.Ascending, SortOrder.Descending };
		private static readonly IReadOnlyList<SortOrder> AscendingOnly = new SortOrder[] { SortOrder.Ascending };

		[Pure]
		public static IReadOnlyList<SortOrder> GetSupportedOrders(string sortKey)
        {
#pragma warning disable CS0252
            // "order" is the value of RouteSortKeys.Custom, so custom-ordered lists allow only
            // Ascending; every other key, null included, allows both orders.
            if (sortKey is "order")
            {
                return AscendingOnly;
            }
#pragma warning restore CS0252

            return AllSortOrders;
        }

        /// <summary>
        /// False only for "order", whose single allowed order leaves nothing to pick.
        /// </summary>
        [Pure]
        public static bool SupportsOrderSelection(string sortKey) => GetSupportedOrders(sortKey).Count > 1;

		public static class RouteSortKeys
		{
			public const string Default = null;
			public const string Rating = "rating";
			public const string Distance = "distance";
			/// <summary>
			/// "eta" shares its display text with ClubChallengeRouteSortKeys.EstimatedTime.
			/// </summary>
			public const string Duration = "eta";
			public const string Elevation = "elevation";
			public const string OnlineRiders = "onlineRiders";
			public const string Name = "name";
			public const string DatePublished = "published_at";
			public const string Custom = "order";
		}

		public static class WorkoutSortKeys
		{
			public const string Default = null;
			public const string Duration = "duration";
			public const string Difficulty = "difficulty";
			public const string Latest = "latest";
		}

		public static class ClubChallengeRouteSortKeys
		{
			public const string Availability = "availability";
			public const string EstimatedTime = "estimatedTime";
		}

		/// <summary>
		/// The leading null is dropped by the constructor, leaving seven keys; Custom is not among
		/// them. The default key is null and the default order Descending.
		/// </summary>
		public static SortSettingsOptions DefaultRouteSortSettings { get; } = new(
			new List<string>
			{
				null,
				RouteSortKeys.Rating,
				RouteSortKeys.Distance,
				RouteSortKeys.Duration,
				RouteSortKeys.Elevation,
				RouteSortKeys.OnlineRiders,
				RouteSortKeys.Name,
				RouteSortKeys.DatePublished,
			},
			defaultSortKey: null);

		/// <summary>
		/// The null entry is dropped as well, leaving three workout keys with a null default key.
		/// </summary>
		public static SortSettingsOptions DefaultWorkoutSortSettings { get; } = new(
			new List<string>
			{
				null,
				WorkoutSortKeys.Duration,
				WorkoutSortKeys.Difficulty,
				WorkoutSortKeys.Latest,
			},
			defaultSortKey: null);

		/// <summary>
		/// Has no null entry, yet its default key is still null; the four keys mix club-challenge
		/// and route constants.
		/// </summary>
		public static SortSettingsOptions DefaultClubChallengeRouteSortSettings { get; } = new(
			new List<string>
			{
				ClubChallengeRouteSortKeys.Availability,
				RouteSortKeys.Distance,
				RouteSortKeys.Duration,
				RouteSortKeys.Elevation
			},
			defaultSortKey: null);
	}
}
