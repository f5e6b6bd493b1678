/*
 * Static registry holding one shared screen-address instance for the global challenge detail page
 * and one for the long-term challenge detail page. It is marked obsolete.
 */
using System;
using Sydenor.Backend.GlobalChallenge.Content;
using Sydenor.Backend.LongTermChallenge.Content;

namespace Sydenor.Backend.ContentProvider
{
    [Obsolete("SydenorApp should not know about addresses. The registry has to be removed in the future with one source of truth on BFF side.")]
    public static class AddressRegistry
    {
        #region Domain: Route - Overview -> Meta -> Detail -> Play

        public static class DetailAddress
        {
            public static class GlobalChallenge
            {
                /// <summary>
                /// Static readonly, so the instance is created once when the type initialises and
                /// is shared by every caller.
                /// </summary>
                public static readonly IScreenAddress Page = new GlobalChalleneDetailScreenAddress();
            }

            public static class LongTermChallenge
            {
                public static readonly IScreenAddress Page = new LongTermChallengeDetailScreenAddress();
            }
        }
        #endregion
    }
}
