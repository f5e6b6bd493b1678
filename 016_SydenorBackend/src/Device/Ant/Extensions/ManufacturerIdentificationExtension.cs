/*
 * Turns raw manufacturer, model and hardware revision values from ANT identification data into
 * display strings. Manufacturer names come from a fixed table, with bkool remapped for recognised
 * model numbers. Model and hardware revision dispatch by manufacturer to per-manufacturer
 * Identification classes and fall back to the raw number as text. Overloads taking a page value
 * copy its three raw fields into a ModelIdentification and delegate. Unrecognised values are
 * reported as warnings gated through Log.OncePerApp, not thrown.
 */
namespace Sydenor.Backend.Device.Ant.Extensions
{
    using Sydenor.Backend.Logging;
    using NLog;
    using global::PeldaRia.Utils;
    using Zycle;

    public static class ManufacturerIdentificationExtension
    {
        /// <summary>
        /// Shared by every method here, including LogOnceUnknown, which per-manufacturer classes
        /// such as Elite.Identification also call.
        /// </summary>
        private static readonly ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        /// <summary>
        /// Has three outcomes. A manufacturer with a display name gets it. A listed unsupported
        /// manufacturer gets its enum member name with a warning. Anything else gets an empty
        /// string with a warning. Every branch returns a non-null string, so callers can
        /// concatenate or compare the result directly.
        /// </summary>
        public static string ManufacturerToString(this ManufacturerId id)
        {
            switch (id)
            {
            case ManufacturerId._4iiiis:
                return "4iiii";
            case ManufacturerId.bkool:
                return "BKOOL";
            case ManufacturerId.dynastream:
                return "Dynastream";
            case ManufacturerId.elite:
                return "Elite";
            case ManufacturerId.garmin:
                return "Garmin";
            case ManufacturerId.garmin_fr405_antfs:
                return "Garmin ANTFS";
            case ManufacturerId.jetblack:
                return "JetBlack";
            case ManufacturerId.kinetic:
                return "Kinetic";
            case ManufacturerId.polar_electro:
                return "Polar Electro";
            case ManufacturerId.saris:
                return "Saris";
            case ManufacturerId.stages_cycling:
                return "Stages Cycling";
            case ManufacturerId.stryd:
                return "Stryd";
            case ManufacturerId.tacx:
                return "Tacx";
            case ManufacturerId.technogym:
                return "Technogym";
            // versa_design is shown as Zycle. Manufacturer also routes recognised bkool models to
            // this label.
            case ManufacturerId.versa_design:
                return "Zycle";
            case ManufacturerId.wahoo_fitness:
                return "Wahoo Fitness";
            case ManufacturerId.wattbike:
                return "Wattbike";
            case ManufacturerId.xplova:
                return "Xplova";

            // Unsupported value
            case ManufacturerId.zephyr:
            // Every case from here down to actigraphcorp falls through to one shared warning and
            // returns the member's name. For example, srm gives "srm", so the value stays readable
            // without a display string.
            case ManufacturerId.dayton:
            case ManufacturerId.idt:
            case ManufacturerId.srm:
            case ManufacturerId.quarq:
            case ManufacturerId.ibike:
            case ManufacturerId.spark_hk:
            case ManufacturerId.tanita:
            case ManufacturerId.echowell:
            case ManufacturerId.dynastream_oem:
            case ManufacturerId.nautilus:
            case ManufacturerId.timex:
            case ManufacturerId.metrigear:
            case ManufacturerId.xelic:
            case ManufacturerId.beurer:
            case ManufacturerId.cardiosport:
            case ManufacturerId.a_and_d:
            case ManufacturerId.hmm:
            case ManufacturerId.suunto:
            case ManufacturerId.thita_elektronik:
            case ManufacturerId.gpulse:
            case ManufacturerId.clean_mobile:
            case ManufacturerId.pedal_brain:
            case ManufacturerId.peaksware:
            case ManufacturerId.saxonar:
            case ManufacturerId.lemond_fitness:
            case ManufacturerId.dexcom:
            case ManufacturerId.octane_fitness:
            case ManufacturerId.archinoetics:
            case ManufacturerId.the_hurt_box:
            case ManufacturerId.citizen_systems:
            case ManufacturerId.magellan:
            case ManufacturerId.osynce:
            case ManufacturerId.holux:
            case ManufacturerId.concept2:
            case ManufacturerId.one_giant_leap:
            case ManufacturerId.ace_sensor:
            case ManufacturerId.brim_brothers:
            case ManufacturerId.perception_digital:
            case ManufacturerId.bf1systems:
            case ManufacturerId.pioneer:
            case ManufacturerId.spantec:
            case ManufacturerId.metalogics:
            case ManufacturerId.seiko_epson:
            case ManufacturerId.seiko_epson_oem:
            case ManufacturerId.ifor_powell:
            case ManufacturerId.maxwell_guider:
            case ManufacturerId.star_trac:
            case ManufacturerId.breakaway:
            case ManufacturerId.alatech_technology_ltd:
            case ManufacturerId.mio_technology_europe:
            case ManufacturerId.rotor:
            case ManufacturerId.geonaute:
            case ManufacturerId.id_bike:
            case ManufacturerId.specialized:
            case ManufacturerId.wtek:
            case ManufacturerId.physical_enterprises:
            case ManufacturerId.north_pole_engineering:
            case ManufacturerId.cateye:
            case ManufacturerId.sigmasport:
            case ManufacturerId.tomtom:
            case ManufacturerId.peripedal:
            case ManufacturerId.moxy:
            case ManufacturerId.ciclosport:
            case ManufacturerId.powerbahn:
            case ManufacturerId.acorn_projects_aps:
            case ManufacturerId.lifebeam:
            case ManufacturerId.bontrager:
            case ManufacturerId.wellgo:
            case ManufacturerId.scosche:
            case ManufacturerId.magura:
            case ManufacturerId.woodway:
            case ManufacturerId.nielsen_kellerman:
            case ManufacturerId.dk_city:
            case ManufacturerId.direction_technology:
            case ManufacturerId.magtonic:
            case ManufacturerId._1partcarbon:
            case ManufacturerId.inside_ride_technologies:
            case ManufacturerId.sound_of_motion:
            case ManufacturerId.icg:
            case ManufacturerId.MiPulse:
            case ManufacturerId.bsx_athletics:
            case ManufacturerId.look:
            case ManufacturerId.campagnolo_srl:
            case ManufacturerId.body_bike_smart:
            case ManufacturerId.praxisworks:
            case ManufacturerId.limits_technology:
            case ManufacturerId.topaction_technology:
            case ManufacturerId.cosinuss:
            case ManufacturerId.fitcare:
            case ManufacturerId.magene:
            case ManufacturerId.giant_manufacturing_co:
            case ManufacturerId.tigrasport:
            case ManufacturerId.salutron:
            case ManufacturerId.bryton_sensors:
            case ManufacturerId.latitude_limited:
            case ManufacturerId.soaring_technology:
            case ManufacturerId.igpsport:
            case ManufacturerId.thinkrider:
            case ManufacturerId.gopher_sport:
            case ManufacturerId.waterrower:
            case ManufacturerId.orangetheory:
            case ManufacturerId.inpeak:
            case ManufacturerId.johnson_health_tech:
            case ManufacturerId.seesense:
            case ManufacturerId.nci_technology:
            case ManufacturerId.iqsquare:
            case ManufacturerId.leomo:
            case ManufacturerId.ifit_com:
            case ManufacturerId.coros_byte:
            case ManufacturerId.chileaf:
            case ManufacturerId.cycplus:
            case ManufacturerId.healthandlife:
            case ManufacturerId.lezyne:
            case ManufacturerId.scribe_labs:
            case ManufacturerId.zwift:
            case ManufacturerId.watteam:
            case ManufacturerId.recon:
            case ManufacturerId.favero_electronics:
            case ManufacturerId.dynovelo:
            case ManufacturerId.strava:
            case ManufacturerId.precor:
            case ManufacturerId.bryton:
            case ManufacturerId.sram:
            case ManufacturerId.navman:
            case ManufacturerId.cobi:
            case ManufacturerId.spivi:
            case ManufacturerId.mio_magellan:
            case ManufacturerId.evesports:
            case ManufacturerId.sensitivus_gauge:
            case ManufacturerId.podoon:
            case ManufacturerId.life_time_fitness:
            case ManufacturerId.falco_e_motors:
            case ManufacturerId.minoura:
            case ManufacturerId.cycliq:
            case ManufacturerId.luxottica:
            case ManufacturerId.trainer_road:
            case ManufacturerId.the_sufferfest:
            case ManufacturerId.fullspeedahead:
            case ManufacturerId.virtualtraining:
            case ManufacturerId.feedbacksports:
            case ManufacturerId.omata:
            case ManufacturerId.vdo:
            case ManufacturerId.magneticdays:
            case ManufacturerId.hammerhead:
            case ManufacturerId.kinetic_by_kurt:
            case ManufacturerId.shapelog:
            case ManufacturerId.dabuziduo:
            case ManufacturerId.coros:
            case ManufacturerId.virtugo:
            case ManufacturerId.velosense:
            case ManufacturerId.cycligentinc:
            case ManufacturerId.trailforks:
            case ManufacturerId.mahle_ebikemotion:
            case ManufacturerId.nurvv:
            case ManufacturerId.microprogram:
            case ManufacturerId.zone5cloud:
            case ManufacturerId.greenteg:
            case ManufacturerId.yamaha_motors:
            case ManufacturerId.actigraphcorp:
                // The warning is written only when OncePerApp(id) returns a logger; a null result
                // skips Warn through the null-conditional call.
                Log.OncePerApp(id)?.Warn("Missing {Name} string for {Id}", nameof(ManufacturerId), id);
                return $"{id}";

            // https://www.scribd.com/document/112636977/ANT-Message-Protocol-and-Usage-Rev-5-0
            // "All manufacturers representing products that have yet to be qualified during the prototype phase
            // should set the Manufacturer ID to "development"; typically 255 dec (0xFF)."
            case ManufacturerId.development:
                // Prototype devices get a fixed label and no warning.
                return "DEVELOPMENT";

            // Reached for values named in neither list, including numbers with no enum member.
            // Unlike the unsupported list, this returns an empty string, not a name or number.
            default:
                Log.OncePerApp(id)?.Warn("Missing {Name} item and string for {Id}", nameof(ManufacturerId), id);
                return "";
            }
        }

        /// <summary>
        /// Only bkool is remapped. When its raw model number is a defined ModelNumber value, the
        /// device is reported under versa_design's label, Zycle. Any other bkool model stays BKOOL,
        /// and every other manufacturer goes straight to ManufacturerToString.
        /// </summary>
        public static string Manufacturer(this ModelIdentification value)
        {
            if (value.RawManufacturerId == ManufacturerId.bkool)
            {
                /*
                 * per api table 4-1, when 'BKool CPS' -> 'Zycle CPS'
                 * ALL 'valid CPS' belong to 'Zycle'
                 * - valid cps = 'cad' & 'power1' & 'power2' & 'power3'
                 */
                if (EnumUtils<ModelNumber>.IsDefined((ModelNumber)value.RawModelNumber))
                {
                    return ManufacturerId.versa_design.ManufacturerToString();
                }
                return ManufacturerId.bkool.ManufacturerToString();
            }
            return value.RawManufacturerId.ManufacturerToString();
        }

        /// <summary>
        /// Builds a ModelIdentification from the page's three raw fields, so page values and stored
        /// identifications share one naming path. HwRevision and Model below repeat the same copy.
        /// </summary>
        public static string Manufacturer(this ManufacturerIdentificationPageValue value)
        {
            return new ModelIdentification
            {
                RawManufacturerId = value.RawManufacturerId,
                RawModelNumber = value.RawModelNumber,
                RawHwRevision = value.RawHwRevision
            }.Manufacturer();
        }

        /// <summary>
        /// Delegates to the ModelIdentification overload after the same field copy.
        /// </summary>
        public static string HwRevision(this ManufacturerIdentificationPageValue value)
        {
            return new ModelIdentification
            {
                RawManufacturerId = value.RawManufacturerId,
                RawModelNumber = value.RawModelNumber,
                RawHwRevision = value.RawHwRevision
            }.HwRevision();
        }

        /// <summary>
        /// Wattbike returns whatever Wattbike.Identification.HwRevision gives, skipping the rest.
        /// Every other manufacturer returns the raw revision as text. An id that the enum does not
        /// define is also passed to LogOnceUnknown under UnknownHwRevision, but the text is still
        /// returned.
        /// </summary>
        public static string HwRevision(this ModelIdentification value)
        {
            switch (value.RawManufacturerId)
            {
            case ManufacturerId.wattbike:
                return Wattbike.Identification.HwRevision(value);
            }
            if (!EnumUtils<ManufacturerId>.IsDefined(value.RawManufacturerId))
            {
                LogOnceUnknown(value, "UnknownHwRevision");
            }
            // Concatenating with an empty string yields the value's text form, for example
            // revision 3 gives "3".
            return "" + value.RawHwRevision;
        }


        // page 82
        public static string Model(this ManufacturerIdentificationPageValue value)
        {
            // Page values reach the per-manufacturer model tables through the same
            // ModelIdentification conversion.
            return new ModelIdentification
            {
                RawManufacturerId = value.RawManufacturerId,
                RawModelNumber = value.RawModelNumber,
                RawHwRevision = value.RawHwRevision
            }.Model();
        }

        // page 82
        public static string Model(this ModelIdentification value)
        {
            // s stays null in two cases: a manufacturer without a case below, or a lookup that has
            // no name for the model number. Both end in the raw-number fallback.
            string s = null;
            switch (value.RawManufacturerId)
            {
            // Each case hands the identification to that manufacturer's Identification.Model,
            // which may itself return null.
            case ManufacturerId._4iiiis:
                {
                    s = Iiii.Identification.Model(value);
                }
                break;
            // bkool and versa_design share the Zycle table, matching Manufacturer reporting
            // recognised bkool models as Zycle.
            case ManufacturerId.bkool:
            case ManufacturerId.versa_design:
                {
                    s = Zycle.Identification.Model(value);
                }
                break;
            case ManufacturerId.elite:
                {
                    s = Elite.Identification.Model(value);
                }
                break;
            case ManufacturerId.saris:
                {
                    s = Saris.Identification.Model(value);
                }
                break;
            case ManufacturerId.stages_cycling:
                {
                    s = StagesCycling.Identification.Model(value);
                }
                break;
            case ManufacturerId.tacx:
                {
                    s = Tacx.Identification.Model(value);
                }
                break;
            case ManufacturerId.wahoo_fitness:
                {
                    s = Wahoo.Identification.Model(value);
                }
                break;
            case ManufacturerId.wattbike:
                {
                    s = Wattbike.Identification.Model(value);
                }
                break;
            case ManufacturerId.xplova:
                {
                    s = Xplova.Identification.Model(value);
                }
                break;
            }
            // A null from the lookups means no display name. The raw model number is then returned
            // as text after an UnknownModelNumber warning, so this method never returns null.
            if (s != null)
            {
                return s;
            }
            LogOnceUnknown(value, "UnknownModelNumber");
            return "" + value.RawModelNumber;
        }

        /// <summary>
        /// Passes the category tag together with the whole identification to OncePerApp and warns
        /// only when a logger comes back. The message's first placeholder, named Model, receives
        /// the tag (for example UnknownModelNumber). The manufacturer display name, raw model
        /// number and hardware revision follow.
        /// </summary>
        public static void LogOnceUnknown(this ModelIdentification value, string what)
        {
            Log.OncePerApp(what, value)?.Warn("{Model} manufacturer: {ManufacturerId}, model: {ModelNumber}, hw revision: {HwRevision}", what, value.RawManufacturerId.ManufacturerToString(), value.RawModelNumber, value.RawHwRevision);
        }
    }
}
