/*
 * Converts a training score contract into a display model holding the value, the label and a Unity
 * color parsed from a hex string.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Utils;
using UnityEngine;

namespace Sydenor.Backend.User.Model
{
    public class TrainingScoreData
    {
        public int Value { get; set; }
        public string Label { get; set; }
        public Color Color { get; set; }

        public static TrainingScoreData FromContractData(TrainingScoreContractData contractData)
        {
            // A missing contract yields null rather than an empty score.
            if (contractData == null)
            {
                return null;
            }

            Color color = Color.white;

            // Any exception from hex parsing is swallowed, so a bad color leaves the default white
            // instead of failing the whole conversion.
            try
            {
                color = ColorUtils.FromHex(contractData.Color);
            }
            catch (System.Exception)
            {
            }

            return new TrainingScoreData
            {
                Value = contractData.Value,
                Color = color,
                Label = contractData.Label,
            };
        }
    }
}
