/*
 * Wraps each quality-button template in the layout as a hidden DownloadQualityButton when the box
 * is built, then fills and shows those buttons from a selection's playable videos. A click on a
 * button passes that button's video to DownloadQualityAction, if a handler is assigned.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.DownloadQuality
{
    public class DownloadQualityBox : UitkTemplateScript
    {
        public Action<RouteVideoData> DownloadQualityAction { get; set; }

        /// <summary>
        /// The number of buttons is fixed by how many "QualityButton" elements the layout holds; no
        /// buttons are created later.
        /// </summary>
        private readonly List<DownloadQualityButton> downloadQualityButtons;

        public DownloadQualityBox(VisualElement root) : base(root)
        {
            var qualitiesButtonsList = root.AssertQ("QualitiesInput").AssertQ("QualitiesButtonsList");
            var templates = qualitiesButtonsList.Query("QualityButton").ToList();

            downloadQualityButtons = new List<DownloadQualityButton>();

            foreach (var template in templates)
            {
                var qualityButton = new DownloadQualityButton(template);
                // Buttons start hidden and only become visible once SetQualitiesButtons gives them
                // a video.
                qualityButton.Root.visible = false;
                downloadQualityButtons.Add(qualityButton);
            }
        }

        public void SetQualitiesButtons(RouteVideoSelection selection)
        {
            var playableVideos = selection.PlayableVideos;
            
            // Pairs videos with buttons by index up to the smaller count, so with 5 videos and 3
            // buttons only the first 3 videos get a button.
            for (var x = 0; x < playableVideos.Count && x < downloadQualityButtons.Count; x++)
            {
                var video = playableVideos[x];
                // The video variable is declared inside the loop body, so each click handler
                // captures its own video.
                downloadQualityButtons[x].Set(video.SizeBytes, video.Quality, () => { QualityButtonClicked(video); });
                downloadQualityButtons[x].Root.visible = true;
            }
        }

        private void QualityButtonClicked(RouteVideoData video)
        {
            DownloadQualityAction?.Invoke(video);
        }
    }
}
