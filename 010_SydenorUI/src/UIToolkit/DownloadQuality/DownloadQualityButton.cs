/*
 * Fills one download-quality template with a quality name, a readable file size and a resolution
 * label, and wires its button to an action the caller supplies. The constructor finds the labels
 * and the button once, and Set then takes the values for a single video.
 */
using Sydenor.UI.UIToolkit.Common.Elements;
using System;
using System.Collections.Generic;
using PeldaRia.Utils.Units;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.DownloadQuality
{
    public class DownloadQualityButton : UitkTemplateScript
    {
        private readonly Label qualityLabel;
        private readonly Label sizeLabel;
        private readonly Label resolutionLabel;
        private readonly Button downloadButton;

        public Button DownloadButton => downloadButton;

        /// <summary>
        /// Maps a video height in pixels to its quality name; a height missing from this table
        /// leaves the quality label empty in Set.
        /// </summary>
        private readonly IReadOnlyDictionary<int, string> resolutionToQuality = new Dictionary<int, string>
        {
            {540, "SD"},
            {720, "HD"},
            {1080, "FullHD"},
            {1440, "2K"}
        };

        public DownloadQualityButton(VisualElement root) : base(root)
        {
            qualityLabel = root.AssertQ<Label>("QualityLabel");
            sizeLabel = root.AssertQ<Label>("SizeLabel");
            resolutionLabel = root.AssertQ<Label>("ResolutionLabel");
            // The button is queried by type alone, with no name, so it is a Button found under
            // root rather than a named element.
            downloadButton = root.AssertQ<Button>();
        }

        public void Set(double videoSizeBytes, int videoQuality, Action onButtonClicked)
        {
            // Any videoQuality not keyed in resolutionToQuality gets an empty quality name; only 540,
            // 720, 1080 and 1440 have one.
            qualityLabel.text = resolutionToQuality.TryGetValue(videoQuality, out var quality) ? quality : string.Empty;
            sizeLabel.text = ConvertSize(videoSizeBytes);
            // The raw height is shown even when it has no quality name; for example, 900 gives an
            // empty quality label and "900p".
            resolutionLabel.text = videoQuality + "p";
            downloadButton.Clicked(onButtonClicked);
        }

        private static string ConvertSize(double bytes)
        {
            // The test is strict, so exactly 1e9 bytes still takes the megabyte branch and shows a
            // whole number. Larger sizes show gigabytes rounded to one decimal.
            if (bytes > 1e9)
            {
                return Math.Round(UnitConverter.ConvertInformation(bytes, Unit.Byte, Unit.Gigabyte), 1) + " GB";
            }
            return Math.Round(UnitConverter.ConvertInformation(bytes, Unit.Byte, Unit.Megabyte), 0) + " MB";
        }
    }
}
