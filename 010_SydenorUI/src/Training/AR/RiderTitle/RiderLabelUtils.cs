using Sydenor.Backend;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Training.Customization;
using Sydenor.UI.Training.Extensions;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Units;
using UnityEngine;

namespace Sydenor.UI.Training.AR.RiderTitle
{
    /// <summary>
    /// Common logic for RiderLabelView and RiderLabelWithoutGlassesView.
    /// </summary>
    public static class RiderLabelUtils
    {
        /// <summary>
        /// Update the label with a new rider and indicator unit.
        /// </summary>
        /// <param name="labelView">RiderLabelView instance - can be any derived class.</param>
        /// <param name="rider">IRider instance.</param>
        /// <param name="indicatorUnit">OtherRidersPowerUnit enum value.</param>
        public static void UpdateLabelForRider(this RiderLabelView labelView, IRider rider, OtherRidersPowerUnit indicatorUnit)
        {
            // If the name row is hidden, neither the power text nor the bar is updated, so both
            // keep their last values.
            if (!labelView.EnableName)
            {
                return;
            }

            double power = rider.GetCurrentValue(SydenorAttribute.Power);
            if (double.IsNaN(power))
            {
                // NaN power counts as zero, so the text shows 0 and the bar is reset.
                power = 0;
            }

            // show power only when the effort type is power
            if (labelView.EnablePowerText)
            {
                // update power text
                if (indicatorUnit == OtherRidersPowerUnit.Ftp)
                {
                    // Power is divided by FTP without a guard, unlike the weight branch below. For
                    // example, 250 W at an FTP of 200 shows "125".
                    double ftpRatio = power / rider.Ftp * 100;
                    labelView.NameView.SetPowerUnit(UnitFormatter.FormatUnit(Unit.Percent));
                    labelView.NameView.SetPowerValue(ftpRatio.ToString("F0"));
                }
                else if (indicatorUnit == OtherRidersPowerUnit.PowerPerWeight)
                {
                    // Zero or negative weight shows 0.0 instead of dividing. For example, 210 W at
                    // 70 kg shows "3.0".
                    double wpkg = rider.Weight > 0 ? power / rider.Weight : 0.0f;
                    labelView.NameView.SetPowerUnit(UnitFormatter.FormatUnit(Unit.WattPerKg));
                    labelView.NameView.SetPowerValue(wpkg.ToString("F1"));
                }
            }

            if (!labelView.EnablePowerBar)
            {
                return;
            }

            // Zero or negative power empties the bar instead of using the 5% floor in
            // TrySetProgress.
            if (power <= 0)
            {
                labelView.PowerBarView.ResetProgress();
                return;
            }

            // update power bar
            float progress = Mathf.InverseLerp(
                    (0.5f * (float)rider.Ftp),
                    (1.5f * (float)rider.Ftp),
                    (float)power
            );
            labelView.PowerBarView.TrySetProgress(progress);
        }
    }
}
