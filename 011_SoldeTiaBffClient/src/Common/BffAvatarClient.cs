/*
 * Wraps the avatar endpoints of the BFF as typed async calls. Each method turns its arguments into
 * a relative path from one of the route constants and asks the injected IClient to build a GET,
 * PUT, POST or DELETE operation against options.BffUrlHost. It attaches a body where one is needed
 * and hands the operation back to the same IClient to execute. Reads return the contract inside
 * ContractWithHttpMetadataWrapper, favourite toggles and created-preset updates and deletes return
 * no payload, and creating a custom preset returns a string. Apart from the two injected
 * references the class keeps no state, so it imposes no order on calls.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common
{
    public class BffAvatarClient: IBffAvatarClient
    {
        /// <summary>
        /// Route templates are relative to the host. Those with {0} are filled by string.Format
        /// with a caller-supplied id or category, inserted as given with no URL escaping; for
        /// example partId "p1" turns PartDetailEndpoint into "avatars/parts/p1".
        /// </summary>
        private const string SaveUserSetupEndpoint = "avatars";
        private const string GetUserSetupEndpoint = "avatars/{0}";
        private const string GendersEndpoint = "avatars/genders";
        private const string PartsEndpoint = "avatars/parts";
        private const string PartDetailEndpoint = "avatars/parts/{0}";
        private const string PartCategoriesEndpoint = "avatars/parts/categories";
        private const string CategoryPartsEndpoint = "avatars/parts/categories/{0}";
        private const string CategoryTypesEndpoint = "avatars/parts/category-types";
        private const string PresetsEndpoint = "avatars/presets";
        private const string PresetDetailEndpoint = "avatars/presets/{0}";
        private const string AvailablePresetsEndpoint = "avatars/presets/available";
        private const string AvatarsFavouritesEndpoint = "avatars/favourites";
        /// <summary>
        /// One template serves both adding and removing a favourite part. The HTTP verb, POST for
        /// add and DELETE for remove, is the only thing that tells the two calls apart; the preset
        /// template below works the same way.
        /// </summary>
        private const string UpdateFavouritePartEndpoint = "avatars/favourites/parts/{0}";
        private const string UpdateFavouritePresetEndpoint = "avatars/favourites/presets/{0}";
        /// <summary>
        /// Shared by listing created presets (GET) and creating one (POST).
        /// CreatedPresetDetailEndpoint likewise serves both update (PUT) and delete for a single
        /// preset.
        /// </summary>
        private const string CreatedPresetsEndpoint = "avatars/presets/created";
        private const string CreatedPresetDetailEndpoint = "avatars/presets/created/{0}";

        /// <summary>
        /// Builds every operation and executes it; all methods route through this one instance.
        /// </summary>
        private readonly IClient client;
        /// <summary>
        /// Kept by reference and read for BffUrlHost on every call, so the host is not captured at
        /// construction time.
        /// </summary>
        private readonly BffClientOptions options;

        /// <summary>
        /// Internal, so instances can only be created from inside this assembly, which supplies the
        /// shared client and options.
        /// </summary>
        internal BffAvatarClient(IClient client, BffClientOptions options)
        {
            this.options = options;
            this.client = client;
        }

        public async Task<ContractWithHttpMetadataWrapper<UserAvatarContractData>> SaveUserAvatarSetup(
            SaveAvatarSetupRequestBody requestBody,
            CancellationToken ct = default(CancellationToken))
        {
            // The body is attached to the PUT before execution. Unlike GetUserAvatarSetup, the
            // path carries no user id, so the body is the only data sent.
            var request = this.client.CreatePutOperation(options.BffUrlHost, SaveUserSetupEndpoint, ct).WithBody(requestBody);
            return await this.client.ExecuteWithMetadataAsync<UserAvatarContractData>(request).ConfigureAwait(false);
        }

        public async Task<ContractWithHttpMetadataWrapper<UserAvatarContractData>> GetUserAvatarSetup(
            string userId,
            CancellationToken ct = default(CancellationToken))
        {
            // userId becomes the last path segment verbatim; for example "u7" gives "avatars/u7".
            var endpoint = string.Format(GetUserSetupEndpoint, userId);
            var request = this.client.CreateGetOperation(options.BffUrlHost, endpoint, ct);
            return await this.client.ExecuteWithMetadataAsync<UserAvatarContractData>(request).ConfigureAwait(false);
        }

        public async Task<ContractWithHttpMetadataWrapper<AvatarGendersContractData>> GetGendersAsync(
            CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, GendersEndpoint, ct);
            return await this.client.ExecuteWithMetadataAsync<AvatarGendersContractData>(request).ConfigureAwait(false);
        }

        public async Task<ContractWithHttpMetadataWrapper<AllAvatarPartsContractData>> GetPartsAsync(
            CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, PartsEndpoint, ct);
            return await this.client.ExecuteWithMetadataAsync<AllAvatarPartsContractData>(request).ConfigureAwait(false);
        }

        public async Task<ContractWithHttpMetadataWrapper<AvatarItemDetailContractData>> GetPartDetailAsync(
            string partId,
            CancellationToken ct = default(CancellationToken))
        {
            // Part details and preset details share the AvatarItemDetailContractData shape; only
            // the route differs.
            var endpoint = string.Format(PartDetailEndpoint, partId);
            var request = this.client.CreateGetOperation(options.BffUrlHost, endpoint, ct);
            return await this.client.ExecuteWithMetadataAsync<AvatarItemDetailContractData>(request).ConfigureAwait(false);
        }

        public async Task<ContractWithHttpMetadataWrapper<AvatarCategoriesContractData>> GetPartCategoriesAsync(
            CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, PartCategoriesEndpoint, ct);
            return await this.client.ExecuteWithMetadataAsync<AvatarCategoriesContractData>(request).ConfigureAwait(false);
        }

        public async Task<ContractWithHttpMetadataWrapper<AvatarCategoryPartsContractData>> GetCategoryPartsAsync(
            string category,
            CancellationToken ct = default(CancellationToken))
        {
            // The category is a free string placed in the path; for example "hair" gives
            // "avatars/parts/categories/hair".
            var endpoint = string.Format(CategoryPartsEndpoint, category);
            var request = this.client.CreateGetOperation(options.BffUrlHost, endpoint, ct);
            return await this.client.ExecuteWithMetadataAsync<AvatarCategoryPartsContractData>(request).ConfigureAwait(false);
        }

        public async Task<ContractWithHttpMetadataWrapper<AvatarCategoryTypesContractData>> GetCategoryTypesAsync(
            CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, CategoryTypesEndpoint, ct);
            return await this.client.ExecuteWithMetadataAsync<AvatarCategoryTypesContractData>(request).ConfigureAwait(false);
        }

        public async Task<ContractWithHttpMetadataWrapper<AvatarPresetsContractData>> GetPresetsAsync(
            CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, PresetsEndpoint, ct);
            return await this.client.ExecuteWithMetadataAsync<AvatarPresetsContractData>(request).ConfigureAwait(false);
        }

        public async Task<ContractWithHttpMetadataWrapper<AvatarItemDetailContractData>> GetPresetDetailAsync(
            string presetId,
            CancellationToken ct = default(CancellationToken))
        {
            var endpoint = string.Format(PresetDetailEndpoint, presetId);
            var request = this.client.CreateGetOperation(options.BffUrlHost, endpoint, ct);
            return await this.client.ExecuteWithMetadataAsync<AvatarItemDetailContractData>(request).ConfigureAwait(false);
        }

        public async Task<ContractWithHttpMetadataWrapper<AvatarUserPresetsContractData>> GetAvailablePresetsAsync(
            CancellationToken ct = default(CancellationToken))
        {
            // Unlike GetPresetsAsync, this calls the presets/available sub-route and deserializes
            // into AvatarUserPresetsContractData.
            var request = this.client.CreateGetOperation(options.BffUrlHost, AvailablePresetsEndpoint, ct);
            return await this.client.ExecuteWithMetadataAsync<AvatarUserPresetsContractData>(request).ConfigureAwait(false);
        }

        public async Task<ContractWithHttpMetadataWrapper<AvatarUserFavouritesContractData>> GetFavouritesAsync(
            CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, AvatarsFavouritesEndpoint, ct);
            return await this.client.ExecuteWithMetadataAsync<AvatarUserFavouritesContractData>(request).ConfigureAwait(false);
        }

        public async Task AddFavouritePartAsync(
            string partId,
            CancellationToken ct = default(CancellationToken))
        {
            var addr = string.Format(UpdateFavouritePartEndpoint, partId);
            var request = this.client.CreatePostOperation(options.BffUrlHost, addr, ct);
            // ExecuteAsync without a type argument reads no response body, so completion of the
            // task is the only result.
            await this.client.ExecuteAsync(request).ConfigureAwait(false);
        }

        public async Task RemoveFavouritePartAsync(
            string partId,
            CancellationToken ct = default(CancellationToken))
        {
            var addr = string.Format(UpdateFavouritePartEndpoint, partId);
            // Same route as AddFavouritePartAsync; the DELETE verb is what makes this a removal.
            var request = this.client.CreateDeleteOperation(options.BffUrlHost, addr, ct);
            await this.client.ExecuteAsync(request).ConfigureAwait(false);
        }

        public async Task AddFavouritePresetAsync(
            string presetId,
            CancellationToken ct = default(CancellationToken))
        {
            // Mirrors AddFavouritePartAsync on the presets favourite route, with presetId inserted
            // verbatim.
            var addr = string.Format(UpdateFavouritePresetEndpoint, presetId);
            var request = this.client.CreatePostOperation(options.BffUrlHost, addr, ct);
            await this.client.ExecuteAsync(request).ConfigureAwait(false);
        }

        public async Task RemoveFavouritePresetAsync(
            string presetId,
            CancellationToken ct = default(CancellationToken))
        {
            var addr = string.Format(UpdateFavouritePresetEndpoint, presetId);
            var request = this.client.CreateDeleteOperation(options.BffUrlHost, addr, ct);
            await this.client.ExecuteAsync(request).ConfigureAwait(false);
        }

        public Task<ContractWithHttpMetadataWrapper<AvatarCreatedPresetsContractData>> GetCreatedPresetsAsync(
            CancellationToken ct = default(CancellationToken))
        {
            // This method is not async and returns the task from ExecuteWithMetadataAsync as is.
            // An exception thrown while building the operation therefore reaches the caller
            // synchronously rather than through the task.
            var request = this.client.CreateGetOperation(options.BffUrlHost, CreatedPresetsEndpoint, ct);
            return this.client.ExecuteWithMetadataAsync<AvatarCreatedPresetsContractData>(request);
        }

        public Task<string> CreateCustomPresetAsync(
            CustomAvatarPresetRequestBody body,
            CancellationToken ct = default(CancellationToken))
        {
            // POSTs the body to the created-presets collection route and reads the response as a
            // plain string rather than as a contract.
            var request = this.client.CreatePostOperation(options.BffUrlHost, CreatedPresetsEndpoint, ct).WithBody(body);
            return this.client.ExecuteAsync<string>(request);
        }

        public Task UpdateCreatedPresetAsync(
            string presetId,
            CustomAvatarPresetRequestBody body,
            CancellationToken ct = default(CancellationToken))
        {
            var addr = string.Format(CreatedPresetDetailEndpoint, presetId);
            // The PUT goes to the detail route for presetId with the same body type used by
            // CreateCustomPresetAsync.
            var request = this.client.CreatePutOperation(options.BffUrlHost, addr, ct).WithBody(body);
            return this.client.ExecuteAsync(request);
        }

        public Task DeleteCreatedPresetAsync(
            string presetId,
            CancellationToken ct = default(CancellationToken))
        {
            var addr = string.Format(CreatedPresetDetailEndpoint, presetId);
            // DELETE on the same detail route that UpdateCreatedPresetAsync uses for its PUT.
            var request = this.client.CreateDeleteOperation(options.BffUrlHost, addr, ct);
            return this.client.ExecuteAsync(request);
        }
    }
}
