/*
 * Progress bar for a route video download, with a status label on the left and a "downloaded /
 * total" text on the right. Set fills the bar from the progress value, sets the status text, and
 * splits both byte counts into value and unit with FormatMemoryParts.
 */
using Sydenor.Backend.Route.Video;
using static Sydenor.UI.Common.Consts.Colors;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Views;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Route.Tiles.Widgets
{
    public class VideoDownloadProgressView : ProgressBarView
    {
        #region SERIALIZED FIELDS

        UILabel downloadStateLabel;
        UILabel progressLabel;

        #endregion

        #region BASE API

        protected override void Initialize()
        {
            base.Initialize();
            
            downloadStateLabel = LabelFactory.Design3.Create(transform, "downloadStateLabel", LabelStyles.Text16, Design3.Text.Default);
            progressLabel = LabelFactory.Design3.Create(transform, "progressLabel", LabelStyles.Text16, Design3.Text.Default);
            progressLabel.Alignment = TextAnchor.MiddleRight;
        }


        public void Set(RouteVideoDownloadStatus status, RouteVideoDownloadProgress progress)
        {
            Set((float)progress.Value);
            
            downloadStateLabel.Text = GetDownloadStatusText(status);
            var downloadedMemory = Backend.Utils.Units.FormatMemoryParts(progress.DownloadedBytes);
            var totalMemory = Backend.Utils.Units.FormatMemoryParts(progress.TotalBytes);

            var downloadedValue = downloadedMemory.Item1;
            var downloadedUnit = downloadedMemory.Item2;
            var totalValue = totalMemory.Item1;
            var totalUnit = totalMemory.Item2;
                
            // The downloaded unit is dropped when it equals the total's. For example, parts
            // ("300","MB") and ("800","MB") give "300 / 800 MB", while ("300","MB") and
            // ("1.2","GB") give "300 MB / 1.2 GB".
            var realDownloadedValue = downloadedUnit == totalUnit ? downloadedValue : downloadedValue + " " + downloadedUnit;
            progressLabel.Text = realDownloadedValue + " / " + totalValue + " " + totalUnit;
            NeedsLayoutChildren = true; 
        }
        
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            // Moving the labels to the end of the sibling order draws them over the bar's own
            // elements.
            downloadStateLabel.SetAsLastSibling();
            
            downloadStateLabel.TrimSize();
            downloadStateLabel.CenterY = Height / 2;
            downloadStateLabel.Left = 8;
            
            progressLabel.SetAsLastSibling();
            // The progress label spans almost the full width and relies on its MiddleRight
            // alignment, so its text ends 8 from the right edge; the status label is trimmed and
            // starts 8 from the left.
            progressLabel.Width = Width - 8;
            progressLabel.CenterY = Height / 2;
            progressLabel.Right = Width - 8;
        }
        /// <summary>
        /// Running and Paused get translated texts; any other status, Done included, leaves the
        /// label empty.
        /// </summary>
        string GetDownloadStatusText(RouteVideoDownloadStatus status)
        {
            return status switch
            {
                RouteVideoDownloadStatus.Running    => Backend.Translation.I18n.Get("RouteVideoDownloadStatusRunning"),
                RouteVideoDownloadStatus.Paused     => Backend.Translation.I18n.Get("RouteVideoDownloadStatusPaused"),
                _                                   => string.Empty
            };
        }
        #endregion
    }
}
