// Stand-in for the app's servers: the avatar garage (the BFF's /avatars) and the rider's coins
// (/wallet: the balance, and buying a part or preset, refused when it costs more than the rider
// has): the catalog (parts with the address of their asset bundles, categories and the parts of
// one the rider owns, genders, presets), a rider's avatar, and what the garage saves: the avatar
// setup, favourites and the presets made in it.
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn.Areas
{
    public static class Avatars
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");
            var catalog = state.Avatars;

            bff.MapGet("/avatars/parts", (Account rider) =>
                Replies.Ok(new AllAvatarPartsContractData { AssetBundlesBucketUrl = catalog.BucketUrl, Parts = catalog.Parts }));
            bff.MapGet("/avatars/parts/{id}", (HttpContext context, Account rider, string id) =>
                catalog.Parts.FirstOrDefault(p => p.Id == id) is { } part
                    ? Replies.Ok(new AvatarItemDetailContractData { Id = part.Id, Price = part.Price })
                    : Unknown(context, "part", id));
            bff.MapGet("/avatars/parts/categories", (Account rider) => Replies.Ok(new AvatarCategoriesContractData { Categories = catalog.Categories }));
            bff.MapGet("/avatars/parts/categories/{category}", (Account rider, string category) =>
                Replies.Ok(new AvatarCategoryPartsContractData { Parts = state.OwnedParts(rider, category) }));
            bff.MapGet("/avatars/parts/category-types", (Account rider) => Replies.Ok(new AvatarCategoryTypesContractData { CategoryTypes = catalog.CategoryTypes }));
            bff.MapGet("/avatars/genders", (Account rider) => Replies.Ok(new AvatarGendersContractData { Genders = catalog.Genders }));

            bff.MapGet("/avatars/presets", (Account rider) => Replies.Ok(state.Presets(rider)));
            bff.MapGet("/avatars/presets/available", (Account rider) =>
                Replies.Ok(new AvatarUserPresetsContractData { Presets = state.Presets(rider).Presets.Where(p => p.Owned).Select(p => p.Id).ToArray() }));
            bff.MapGet("/avatars/presets/created", (Account rider) =>
            {
                lock (state.Gate)
                    return Replies.Ok(new AvatarCreatedPresetsContractData { Presets = rider.CreatedPresets.ToArray() });
            });
            bff.MapPost("/avatars/presets/created", (Account rider, CustomAvatarPresetRequestBody body) => Replies.Ok(state.SavePreset(rider, null, body)));
            bff.MapPut("/avatars/presets/created/{id}", (HttpContext context, Account rider, string id, CustomAvatarPresetRequestBody body) =>
            {
                lock (state.Gate)
                    if (rider.CreatedPresets.All(p => p.Id != id))
                        return Unknown(context, "preset", id);
                state.SavePreset(rider, id, body);
                return Results.NoContent();
            });
            bff.MapDelete("/avatars/presets/created/{id}", (Account rider, string id) =>
            {
                lock (state.Gate)
                    rider.CreatedPresets.RemoveAll(p => p.Id == id);
                return Results.NoContent();
            });
            bff.MapGet("/avatars/presets/{id}", (HttpContext context, Account rider, string id) =>
                catalog.Presets.FirstOrDefault(p => p.Id == id) is { } preset
                    ? Replies.Ok(new AvatarItemDetailContractData { Id = preset.Id, Price = preset.Price })
                    : Unknown(context, "preset", id));

            bff.MapGet("/avatars/favourites", (Account rider) =>
            {
                lock (state.Gate)
                    return Replies.Ok(new AvatarUserFavouritesContractData { Parts = rider.FavouriteParts.ToArray(), Presets = rider.FavouritePresets.ToArray() });
            });
            bff.MapPost("/avatars/favourites/parts/{id}", (Account rider, string id) => Favourite(state, rider, rider.FavouriteParts, id, true));
            bff.MapDelete("/avatars/favourites/parts/{id}", (Account rider, string id) => Favourite(state, rider, rider.FavouriteParts, id, false));
            bff.MapPost("/avatars/favourites/presets/{id}", (Account rider, string id) => Favourite(state, rider, rider.FavouritePresets, id, true));
            bff.MapDelete("/avatars/favourites/presets/{id}", (Account rider, string id) => Favourite(state, rider, rider.FavouritePresets, id, false));

            bff.MapPut("/avatars", (Account rider, SaveAvatarSetupRequestBody body) => Replies.Ok(state.SaveAvatar(rider, body)));
            bff.MapGet("/avatars/{uid}", (HttpContext context, Account rider, string uid) =>
                state.AccountByUid(uid) is { } other ? Replies.Ok(state.AvatarOf(other)) : Unknown(context, "rider", uid));

            bff.MapGet("/wallet/balance", (Account rider) =>
            {
                lock (state.Gate)
                    return Replies.Ok(new BalanceContractData { Amount = rider.Coins });
            });
            bff.MapPost("/wallet/charges/charge", (HttpContext context, Account rider, ChargeRequestBody body) =>
            {
                var (balance, refusal) = state.Charge(rider, body);
                return balance == null
                    ? Replies.Error(context, StatusCodes.Status422UnprocessableEntity, refusal.StartsWith("No ") ? "unknown_item" : "INSUFFICIENT_BALANCE", refusal)
                    : Replies.Ok(new BalanceContractData { Amount = balance.Value });
            });
        }

        private static IResult Favourite(ServerState state, Account rider, System.Collections.Generic.List<string> favourites, string id, bool favourite)
        {
            state.SetFavourite(rider, favourites, id, favourite);
            return Results.NoContent();
        }

        private static IResult Unknown(HttpContext context, string what, string id) =>
            Replies.Error(context, StatusCodes.Status404NotFound, what + "_not_found", $"No {what} has the id {id}.");
    }
}
