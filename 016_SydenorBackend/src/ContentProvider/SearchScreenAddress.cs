/*
 * Search screen address whose search type and optional author and workout-selection filters are
 * held both as properties and as parameters. FromAddress rebuilds one from a generic address and
 * requires "search-screen-type".
 */
using System;
using Sydenor.Backend.Search;

namespace Sydenor.Backend.ContentProvider
{
    public class SearchScreenAddress : BaseScreenAddress
    {
        public SearchScreenType SearchScreenType { get; }
        public string FilterAuthorFuid { get; }
        public string WorkoutSelectionId { get; } = string.Empty;
        
        public static SearchScreenAddress FromAddress(IAddressable address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            // GetParameter throws when the type parameter is missing; a value that is present but
            // doesn't parse case-insensitively into SearchScreenType throws ArgumentException
            // instead.
            if (!Enum.TryParse(address.GetParameter("search-screen-type"), true, out SearchScreenType screenType))
            {
                throw new ArgumentException($"Cannot resolve search type from address: {address}", nameof(address));
            }

            // Optional filters: the try results are ignored and whatever the out values hold is
            // passed on, and the constructor leaves out empty ones.
            address.TryGetParameter("filter-author-fuid", out string author);
            address.TryGetParameter("workout-selection-id", out string workoutSelectionId);
            
            return new SearchScreenAddress(screenType, workoutSelectionId, author);
        }
        
        /// <summary>
        /// The parameters are built in an immediately invoked lambda because the base call needs a
        /// single expression. A null or empty author or selection id is not added, so passing only
        /// a type yields one parameter.
        /// </summary>
        public SearchScreenAddress(SearchScreenType type, string workoutSelectionId = null, string filterAuthor = null) 
            : base(ScreenType.SearchScreen, new Func<AddressParameters>(() =>
            {
                var builder = AddressParameters.Builder()
                                               .Add("search-screen-type", type);

                if (!string.IsNullOrEmpty(filterAuthor))
                {
                    builder.Add("filter-author-fuid", filterAuthor);
                }
                
                if (!string.IsNullOrEmpty(workoutSelectionId))
                {
                    builder.Add("workout-selection-id", workoutSelectionId);
                }

                return builder.Build();
            })())
        {
            SearchScreenType = type;
            FilterAuthorFuid = filterAuthor;
            // This overwrites the string.Empty initializer, so a null argument leaves
            // WorkoutSelectionId null.
            WorkoutSelectionId = workoutSelectionId;
        }
    }
}
