/*
 * Serves the avatar category types as one cache entry that the generic base class manages; this
 * override only fetches them. BffRequest asks the avatar client for the category types, converts
 * the payload into AvatarCategoryTypesData and converts the response metadata with
 * FromBffMetadata. It returns both together as a MetadataResponse.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Avatar.CacheItemProvider
{
    public class AvatarCategoryTypesCacheItemProvider : AvatarCategoriesCacheItemProviderBase<AvatarCategoryTypesData>
    {
        public const string AllCategoryTypesItemId = "all_avatar_category_types";

        /// <summary>
        /// Holds the same literal as AllCategoryTypesItemId but does not refer to that constant, so
        /// changing one leaves the other as it was.
        /// </summary>
        protected override string SingleItemId { get; } = "all_avatar_category_types";

        public AvatarCategoryTypesCacheItemProvider(IBffAvatarClient avatarClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(avatarClient, currentDateTimeProvider, setup)
        {
        }

        protected override async Task<MetadataResponse<AvatarCategoryTypesData>> BffRequest(CancellationToken ct)
        {
            var response = await this.avatarClient.GetCategoryTypesAsync(ct);
            // The payload and the metadata use separate conversions, so the returned Data and
            // Metadata are built independently of each other.
            var data = response.Data.ToAvatarCategoryTypesData();
            var metadata = response.ResponseMetadata.FromBffMetadata();

            return new MetadataResponse<AvatarCategoryTypesData>
            {
                Data = data,
                Metadata = metadata
            };
        }
    }
}
