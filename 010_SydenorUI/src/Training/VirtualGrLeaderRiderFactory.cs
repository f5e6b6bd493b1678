using Sydenor.Backend.User;
using System.Linq;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Route;
using PeldaRia.GeoMaths;
using Sydenor.UI.Training.PacePartnerRiders;

namespace Sydenor.UI.Training
{
    /// <summary>
    /// Gestisce la creazione della VirtualLeader nel flusso di Group/Partner Ride.
    /// </summary>
    public static class VirtualGrLeaderRiderFactory
    {
        /// <summary>Nome publico mostrato nella sidebar della VirtualLeader.</summary>
        private const string LeaderDisplayName = "Sydenor Virtual Leader";

        /// <summary>
        /// Immagine profilo mostrata per il leader.
        /// </summary>
        private const string LeaderProfileImagePath = "Images/AppIcons/app_icon_128x128";

        /// <summary>
        /// FirebaseUId del profilo "Official Virtual Leader"; vuoto finché non è configurato.
        /// </summary>
        public const string OfficialVirtualLeaderFirebaseUid = "";

        /* ──────────────────────────── creazione / avatar setup ────────────────────────────── */

        /// <summary>Crea la VirtualLeaderRider pronta per l'uso nel gruppo di training.</summary>
        /// <param name="assetInstanceManager">Factory visual/fisica del framework.</param>
        /// <param name="config">VirtualRiderSettings del leader (FakeFTP, Weight, Gender, profile photos).</param>
        /// <param name="forcePresetMaleId">ID del preset male forzato; <c>null</c> per default.</param>
        /// <param name="forcePresetFemaleId">ID del preset female forzato; <c>null</c> per default.</param>
        /// <param name="route">Traiettoria del percorso corrente.</param>
        /// <param name="routeMaxSpeed">Provider della velocità massima per segmento del percorso.</param>
        /// <param name="maxWkg">MaxWkg da propagare al leader.</param>
        /// <param name="leaderAvatarSetup">
        /// Setup avatar del <b>leader reale</b> del gruppo.
        /// Se fornito, gli si prendono <i>solo</i> le parti di
        /// <c>leaderAvatarSetup.Parts</c> con <c>category == "frame" || category == "wheels"</c>
        /// (telaio e ruote della bici), e le proprietà fisiche della bici vengono calcolate
        /// dal setup risultante. Se null/vuoto → proprietà della bici dalle settings.
        /// </param>
        /// <param name="officialAvatarSetup">
        /// Setup avatar del profilo "Official Virtual Leader".
        /// Se null viene usato un preset in base al genere delle settings.
        /// </param>
        /// <returns>Il rider virtuale già inizializzabile dal framework.</returns>
        public static VirtualLeaderRider Create(
            IAssetInstanceManager assetInstanceManager,
            VirtualRiderSettings config,
            int? forcePresetMaleId,
            int? forcePresetFemaleId,
            Trajectory route,
            IRouteMaxSpeed routeMaxSpeed,
            double maxWkg,
            UserAvatarSetup leaderAvatarSetup = null,
            UserAvatarSetup officialAvatarSetup = null)
        {
            /* 1. Scegli l'avatar setup di base: quello del profilo "Official Virtual Leader"
                  o un preset. Solo telaio e ruote della bici vengono presi dal leader
                  reale del gruppo. */
            var setup = officialAvatarSetup;
            // Without an official profile setup the leader falls back to the gender preset of the
            // settings, so the body never comes from the real leader.
            if (setup == null)
            {
                var presetData = PacePartnerRidersFactory
                    .GetPresetData(assetInstanceManager, config.Gender);
                setup = new UserAvatarSetupBuilder()
                    .WithPreset(presetData)
                    .Build();
            }

            // Only frame and wheels are copied from the real leader; a null setup or null Parts
            // leaves bikeParts null and keeps the base bike.
            var bikeParts = leaderAvatarSetup?.Parts?
                .Where(p => p.Category == "frame"
                         || p.Category == "wheels")
                .ToList();

            // An empty filtered list counts as no leader frame, so bike physics then come from the
            // settings rather than from the setup.
            bool useLeaderFrame = bikeParts != null && bikeParts.Count > 0;
            if (useLeaderFrame)
            {
                // The builder starts from the chosen base setup and swaps in only the bike parts,
                // keeping the rest of the avatar.
                setup = new UserAvatarSetupBuilder(setup)
                    .WithChangedParts(bikeParts)
                    .Build();
                }

            /* 2. Eventuale preset forzato dalla sidebar della VirtualLeader */
            int? forcedPresetId = config.Gender == UserGender.Male
                ? forcePresetMaleId
                : forcePresetFemaleId;
            // A forced preset is applied after the bike parts are merged, so whatever it changes
            // overrides the leader's frame and wheels.
            if (forcedPresetId.HasValue)
                setup = assetInstanceManager.ApplyForcedPreset(setup, forcedPresetId.Value);

            /* 3. Peso: 75 kg se non specificato (o <= 0) */
            double weight = config.Weight > 0 ? config.Weight : 75d;

            /* 4. Impostazioni rider VirtualLeader */
            var riderSettings = new VirtualLeaderRiderSettings
            {
                Route = route,
                RouteMaxSpeed = routeMaxSpeed,
                Weight = weight,
                BikePhysicalModelProperties = useLeaderFrame
                    ? setup.GetBikePropertiesFromSetup(assetInstanceManager)
                    : config.BikePhysicalModelProperties,
                AvatarSetup = setup,
                Ftp = config.Ftp,
                Gender = config.Gender,
                AvatarUrl = LeaderProfileImagePath,
                UserName = LeaderDisplayName,
                FirebaseUId = config.FirebaseUId,
            };

            /* 5. Calcola il target wattage su FTP+peso effettivi. */
            riderSettings.Wkg = VirtualLeaderRider.ComputeTargetWkg(double.NaN, 0, config.Ftp, weight);
            // MaxWkg is set after Wkg, so the computed target is not bounded by it at this point.
            riderSettings.MaxWkg = maxWkg;
            // The leader always starts from standstill.
            riderSettings.InitialSpeed = 0;

            // The rider carries the fixed display name and app icon, but the FirebaseUId from the
            // settings.
            return new VirtualLeaderRider(riderSettings);
        }
    }
}
