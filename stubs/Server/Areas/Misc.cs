// Stand-in for the app's servers: the app's other loaders: terms of service and the rider's
// consent, loading screens, the tutorial ride, what is new in an app version, settings hints,
// classic trainers, the rate box (shown once a rider has three rides, until rated or declined) and the app
// actions the app reports (goals of the quests).
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn.Areas
{
    public static class Misc
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");
            var misc = state.Misc;

            bff.MapGet("/terms-of-service/latest-consent-overview", (Account rider) => Replies.Ok(state.ConsentOverview(rider)));
            bff.MapPut("/terms-of-service/consents/confirm", (HttpContext context, Account rider, ConfirmConsentRequestBody body) =>
                state.Consent(rider, body.TermId)
                    ? Results.NoContent()
                    : Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "unknown_terms", $"No terms of service have the id {body.TermId}."));
            bff.MapGet("/loading-screens", (Account rider) => Replies.Ok(new LoadingScreensContractData { Data = misc.LoadingScreens }));
            bff.MapGet("/tutorial-ride", (Account rider) => Replies.Ok(state.TutorialRide(rider)));
            bff.MapGet("/misc/whats-new", (Account rider, string version) =>
                Replies.Ok(misc.WhatsNew.GetValueOrDefault(version ?? "") ?? new List<WhatsNewContractData>()));
            bff.MapGet("/misc/settings-hints", (Account rider) => Replies.Ok(misc.SettingsHints));
            bff.MapGet("/misc/classic-trainers-parameters", (Account rider) => Replies.Ok(misc.ClassicTrainers));
            bff.MapPost("/misc/app-actions/{action}", (Account rider, string action) =>
            {
                lock (state.Gate)
                    if (!rider.AppActions.Contains(action))
                        rider.AppActions.Add(action);
                return Results.NoContent();
            });

            bff.MapGet("/ratebox/info", (Account rider) =>
            {
                lock (state.Gate)
                    return Replies.Ok(new RateBoxContractData
                    {
                        Status = rider.RateBox ?? (rider.Rides.Count >= RidesBeforeRateBox ? RateboxInfoStatus.Show : RateboxInfoStatus.DoNotShow)
                    });
            });
            bff.MapPost("/ratebox/rating", (Account rider, RateBoxRatingRequestBody body) =>
            {
                lock (state.Gate)
                    rider.RateBox = body.NotNow ? RateboxInfoStatus.Declined : RateboxInfoStatus.Rated;
                return Results.NoContent();
            });
        }

        private const int RidesBeforeRateBox = 3;
    }
}
