/*
 * Fills a panel of secondary ride statistics from a stats view model: cadence, speed, energy,
 * total time, TSS, IF and, when present, perceived exertion. A NaN number counts as missing, so
 * its tile gets the disabled class and a dash instead of a value. Whether an RPE rating exists
 * decides the layout: the root gets the rpe-available class, and TSS and IF go into their compact
 * tiles instead of the full-size ones.
 */
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;
using UitkUtils = Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnitsUtils = Sydenor.Backend.Utils.Units;
using Res = global::Sydenor.Backend.Translation.I18n;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    public class SecondaryValues : UitkUtils.UitkTemplateScript
    {
        private const string InvalidValue = "-";
        private const string DisabledClassName = "disabled";
        private const string RpeAvailableClassName = "rpe-available";
        private const string EffortClassNamePrefix = "effort-";

        public SecondaryValues(VisualElement root) : base(root) { }

        /// <summary>
        /// Rewrites every tile on each call. The formatted parts are computed before the validity
        /// check, so a unit label is still written next to a dash.
        /// </summary>
        public void Set(ActivitySummaryStatsViewModel data)
        {
            bool rpeAvailable = data.RateOfPerceivedExertion.HasValue;
            Root.EnableInClassList(RpeAvailableClassName, rpeAvailable);
            
            var cadenceValues = UnitsUtils.FormatCadenceParts(data.AvgCadence);
            var cadence = Root.AssertQ("AvgCadence");
            cadence.EnableInClassList(DisabledClassName, !IsValid(data.AvgCadence));
            cadence.AssertQ<Label>("Value").text = IsValid(data.AvgCadence) ? cadenceValues.Item1 : InvalidValue;
            cadence.AssertQ("AvgCadence").AssertQ<Label>("Unit").text = cadenceValues.Item2;
            var speedValues = UnitsUtils.FormatSpeedParts(data.AvgSpeed, UnitSystem);
            var speed = Root.AssertQ("AvgSpeed");
            speed.EnableInClassList(DisabledClassName, !IsValid(data.AvgSpeed));
            speed.AssertQ<Label>("Value").text = IsValid(data.AvgSpeed) ? speedValues.Item1 : InvalidValue;
            speed.AssertQ<Label>("Unit").text = speedValues.Item2;
            var caloriesValues = UnitsUtils.FormatCaloriesParts(data.BurnedKCal);
            var energy = Root.AssertQ("Energy");
            energy.EnableInClassList(DisabledClassName, !IsValid(data.BurnedKCal));
            energy.AssertQ<Label>("Value").text = IsValid(data.BurnedKCal) ? caloriesValues.Item1 : InvalidValue;
            energy.AssertQ<Label>("Unit").text = caloriesValues.Item2;
            Root.AssertQ("TotalTime").AssertQ<Label>("Value").text = TimeFormatter.Format(data.TotalTime);
            // With RPE present, the compact TSS and IF tiles are filled and the full-size ones are
            // left untouched. For example, TSS 87.6 shows as "88" and IF 0.8234 shows as "0.823".
            var tss = rpeAvailable ? Root.AssertQ("TSSCompact") : Root.AssertQ("TSS");
            tss.EnableInClassList(DisabledClassName, !IsValid(data.TSS));
            tss.AssertQ<Label>("Value").text = IsValid(data.TSS) ? data.TSS.ToString("0") : InvalidValue;
            var @if = rpeAvailable ? Root.AssertQ("IFCompact") : Root.AssertQ("IF");
            @if.EnableInClassList(DisabledClassName, !IsValid(data.IF));
            @if.AssertQ<Label>("Value").text = IsValid(data.IF) ? data.IF.ToString("0.000") : InvalidValue;

            if (rpeAvailable)
            {
                var rpe = Root.AssertQ("RPE");
                // The effort class is built from the rating, e.g. a rating of 7 gives effort-7, so
                // the styling can differ per level.
                rpe.AddToClassList($"{EffortClassNamePrefix}{data.RateOfPerceivedExertion.Value}");
                rpe.AssertQ<Label>("Value").text = data.RateOfPerceivedExertion.ToString();
                rpe.AssertQ<Label>("Text").text = RatePerceivedEffort.PerceivedEffortHelper.GetEffortDescription(data.RateOfPerceivedExertion.Value);
            }
        }

        /// <summary>
        /// Only NaN counts as missing; zero and infinities pass as valid values.
        /// </summary>
        private bool IsValid(double value) => !double.IsNaN(value);
    }
}
