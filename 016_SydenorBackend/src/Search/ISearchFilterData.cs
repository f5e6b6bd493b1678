/*
 * Describes a search filter made of text, tags, a sort key and a sort order. Its changing
 * operations return a filter instead of being void, and SetSort is marked so that callers must use
 * the filter it returns.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Sydenor.Backend.Sort;

namespace Sydenor.Backend.Search
{
    public interface ISearchFilterData : IEquatable<ISearchFilterData>
    {
        string SearchedText { get; }

        IReadOnlyList<string> SelectedTags { get; }

        bool IsDefault { get; }

        ISearchFilterData Extend();

        string SortBy { get; }
        
        SortOrder SortOrder { get; }

        [MustUseReturnValue]
        ISearchFilterData SetSort(string sortKey, SortOrder sortOrder);

        ISearchFilterData SetSearchedText(string text);
        
        /// <summary>
        /// The default implementations return false, so implementers that don't override them
        /// report neither extended nor extendable.
        /// </summary>
        bool IsExtended => false;
        
        bool CanBeExtended => false;
    }
}
