/*
 * Plan tag model that keeps the raw hex colour string and parses it into a Unity Color each time
 * Color is read. A value that fails to parse is logged and replaced with white.
 */
using SoldeTia.Bff.Model.Response;
using NLog;
using PeldaRia.Logging;
using UnityEngine;
using ColorUtils =  Sydenor.Backend.Utils.ColorUtils;

namespace Sydenor.Backend.TrainingPlan.Model
{
    public class TrainingPlanTag
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Kept unparsed, so a bad value does not fail construction.
        /// </summary>
        private readonly string colorString;

        public TrainingPlanTag(TrainingPlanTagContractData container)
        {
            Id = container.Id;
            Name = container.Name;
            colorString = container.ColorString;
        }

        public int Id { get; }
        public string Name { get; }

        public Color Color
        {
            get
            {
                // Parsing runs on every read, so a malformed value logs a warning each time the
                // colour is used.
                try
                {
                    return ColorUtils.FromHex(colorString);
                }
                catch (System.Exception exception)
                {
                    Log.Warn(exception,
                             "Tag Color not matched required #rgb format.Passed value {Color}", colorString);
                    return Color.white;
                }
            }
        }
    }
}
