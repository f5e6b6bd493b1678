/*
 * Renders a route as a tile from a view model: title, thumbnail, rating, partner logo, elevation
 * profile, a tag row and an attribute row. Set can refill the same tile any number of times. The
 * download tag and progress panel are optional in the template. When both are present and video
 * info is requested, the tile asks the route video manager for size, quality and status. While the
 * download is unfinished, it registers a once-per-second progress update. A completed challenge
 * task dims the image, adds a done tag and fills the profile to full progress.
 */
using System;
using System.Linq;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Content;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Consts;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;
using Client = Caliburn.Micro.IoC;
using Rating = Sydenor.UI.UIToolkit.Common.Elements.Parts.Rating;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class RouteTile : Tile
    {
        private readonly Label titleLabel;
        private readonly Tiles.Parts.RouteProfile routeProfile;
        private readonly RemoteImage image;
        private readonly BasicRemoteImage partnerLogo;
        private readonly Rating rating;

        /// <summary>
        /// Resolved from the IoC container the first time SetDownloadInfo needs it, then kept.
        /// Tiles that never show video info never resolve it.
        /// </summary>
        private RouteVideoManager videoManager;

        /// <summary>
        /// Holds the last show flag passed to SetDownloadInfo. It keeps its old value when the
        /// template lacks the download elements, because that early return comes first.
        /// </summary>
        public bool ShowsVideoInfo { get; private set; }

        private readonly VisualElement downloadTag;
        private readonly Label downloadTagLabel;
        private readonly VisualElement downloadProgress;
        private readonly ProgressBar downloadProgressBar;
        private readonly Label downloadProgressStatus;
        private readonly Label downloadProgressValue;

        public RouteTile(TileSizeType sizeType, RouteTileViewModel data = null)
            : this(UitkTileAssets.GetRouteTile(sizeType).CloneTree(), data)
        {
        }

        public RouteTile(VisualElement root, RouteTileViewModel data = null) : base(root)
        {
            titleLabel = root.AssertQ<Label>("TitleLabel");
            routeProfile = root.AssertQ<Tiles.Parts.RouteProfile>("RouteProfile");
            image = root.AssertQ<RemoteImage>("Image");
            partnerLogo = root.AssertQ<BasicRemoteImage>("PartnerLogo");
            // The rating is built even without data, starting at 0 stars, and Set updates it
            // later.
            rating = new Rating(root.AssertQ("Rating"), data?.Rating ?? 0);

            // Q is used here instead of AssertQ, so templates without the download elements leave
            // these fields null. SetDownloadInfo and SetCollectionEditMode both check for that.
            downloadTag = root.Q("DownloadTag");
            downloadTagLabel = downloadTag?.Q<Label>();

            downloadProgress = root.Q("DownloadProgress");
            downloadProgressBar = downloadProgress?.Q<ProgressBar>();
            downloadProgressStatus = downloadProgress?.Q<Label>("StatusLabel");
            downloadProgressValue = downloadProgress?.Q<Label>("ProgressLabel");

            if (data != null)
            {
                Set(data);
            }
        }

        public void Set(RouteTileViewModel data, Action onClickActionOverride = null)
        {
            Analytics = data.Analytics;

            // Update functions registered by an earlier Set are removed first, so a refilled tile
            // stops polling the previous route's download progress.
            ClearRegisteredUpdateFuncs();

            titleLabel.text = data.Name.ToUpper();
            image.Url = data.Thumbnail;
            // ChallengeTaskCompleted is a nullable bool. Only true dims the image; null and false
            // both leave full opacity.
            image.style.opacity = data.ChallengeTaskCompleted == true ? 0.25F : 1;

            // An override replaces the view model's click action entirely instead of adding to it.
            ClickAction = onClickActionOverride ?? (() => { data.OnTileClickAction?.Process().AsyncCall(); });

            AddTags(data);
            AddAttributes(data);

            rating.SetStarsRating((float)data.Rating);
            SetPartner(data.Partner);

            float userProgress;
            // A completed task forces progress to 1, so the profile shows the whole route as
            // ridden whatever UserProgress holds.
            if (data.ChallengeTaskCompleted == true)
            {
                userProgress = 1;
            }
            else
            {
                userProgress = data.UserProgress;
            }

            routeProfile.SetData(data.SimplifiedGeometryPoints, data.AscendedMeters, userProgress);
            SetCaptionTag(data.ContextData?.CaptionTag);

            SetDownloadInfo(data.ShowDetailedVideoInfo, data.RouteId);

            Root.DeactivateChildrenPicking();
        }

        public override void SetCollectionEditMode(bool on)
        {
            // Edit mode dims the image, hides the tag row and moves the download tag from top
            // 40/right 12 to top 12/left 12. Turning edit mode off restores those values.
            image.style.opacity = on ? 0.25F : 1;
            tags.SetDisplay(!on);

            if (downloadTag != null)
            {
                downloadTag.style.top = on ? 12 : 40;
                downloadTag.style.right = on ? StyleKeyword.None : 12;
                downloadTag.style.left = on ? 12 : StyleKeyword.None;
            }
        }

        private void AddTags(RouteTileViewModel data)
        {
            // The row is cleared first because Set can run many times on one tile.
            tags.Clear();
            tags.SetDisplay(true);

            var roaming = data.OnlineRidersCount.ToString();
            // The rider tag appears only with at least one rider online. For example, 3 gives a
            // green tag reading "3" with the user icon.
            if (data.OnlineRidersCount > 0)
            {
                AddTag(roaming, Colors.Design3.Semantic.Positive800, Colors.Design3.Text.OnColor,
                    iconPath: "Images/Vector/icon-user-bigger", iconColor: Colors.Design3.Icon.OnColor);
            }

            // A video route without the "ar" flag gets the video-only tag.
            if (!data.Flags.Contains("ar") && data.IsVideoRoute)
            {
                AddTag(I18n.Get("VideoOnlyTag"));
            }

            if (data.IsEnhanced)
            {
                AddTag(I18n.Get("EnhancedTag"), Colors.Design3.NonContextual.JonquilYellow.Default,
                    Colors.Design3.Text.OnColor, iconPath: "Images/Vector/icon-play-rectangle",
                    Colors.Design3.Icon.OnColor);
            }

            // The official and private tags carry no text, only an icon on a colored background.
            if (data.IsOfficialContent)
            {
                AddTag(backgroundColor: Colors.Design3.NonContextual.JonquilYellow.Default,
                    iconPath: "Images/Vector/icon-sydenor",
                    iconColor: Colors.Design3.Background.Canvas);
            }

            if (data.Accessibility == SoldeTia.Bff.Model.Response.RouteAccessibility.Private)
            {
                AddTag(backgroundColor: Colors.Design3.Background.Canvas,
                    iconPath: "Images/Vector/icon-lock");
            }

            if (data.ChallengeTaskCompleted == true)
            {
                AddTag(I18n.Get("DoneTag"),  Colors.Design3.NonContextual.JonquilYellow.Default,
                    Colors.Design3.NonContextual.DarkInkBlue.Default,
                    iconPath: "Images/Vector/icon-yes-bold",
                    iconColor: Colors.Design3.NonContextual.DarkInkBlue.Default);
            }
        }

        private void AddAttributes(RouteTileViewModel data)
        {
            // Distance, climb and estimated time are added on every call, while coins are added
            // only when above zero.
            attributes.Clear();

            AddAttribute(new Distance(data.DistanceMeters).GetFormattedValue(), iconPath: "Images/Vector/icon-distance");
            AddAttribute(new Climb(data.AscendedMeters).GetFormattedValue(), iconPath: "Images/Vector/icon-elevation");
            AddAttribute(new EstimatedTime(data.EstimatedTime.TotalSeconds).GetFormattedValue(),
                iconPath: "Images/Vector/icon-eta");
            if (data.CoinsForCompletion > 0)
            {
                AddAttribute(new Coins(data.CoinsForCompletion).GetFormattedValue(), iconColor: Colors.Design3.NonContextual.JonquilYellow.Default,
                    iconPath: "Images/Vector/icon-coin");
            }
        }

        private void SetPartner(PartnerViewModel partnerData)
        {
            // A null partner or an empty logo URL hides the logo.
            var url = partnerData?.LogoImageUrl;
            if (!string.IsNullOrEmpty(url))
            {
                partnerLogo.Url = url;
                partnerLogo.SetDisplay(true);
            }
            else
            {
                partnerLogo.SetDisplay(false);
            }
        }

        private void SetDownloadInfo(bool show, int routeId)
        {
            // A template missing either download element skips the whole method and leaves
            // ShowsVideoInfo unchanged.
            if (downloadTag == null || downloadProgress == null)
            {
                return;
            }

            // Both parts start hidden so a refilled tile drops the previous route's state. Each
            // part is shown again only as the checks below pass.
            downloadTag.SetDisplay(false);
            downloadProgress.SetDisplay(false);

            ShowsVideoInfo = show;

            if (!show)
            {
                return;
            }

            if (videoManager == null)
            {
                videoManager = Client.Get<RouteVideoManager>();
            }

            var info = videoManager.GetVideoInfo(routeId);
            // A route with no video info keeps both parts hidden.
            if (info == null)
            {
                return;
            }

            downloadTag.SetDisplay(true);
            var size = Units.FormatMemory(info.Size);
            // Progress is shown for every status except Done, so a finished download shows only
            // the size and quality tag.
            var showProgress = videoManager.GetVideoDownloadStatus(routeId) != RouteVideoDownloadStatus.Done;
            var qualityString = info.GetVideoQualityString();
            downloadTagLabel.text = size + " - " + qualityString;
            downloadProgress.SetDisplay(showProgress);

            if (!showProgress)
            {
                return;
            }

            Action updateProgress = () =>
            {
                var status = videoManager.GetVideoDownloadStatus(routeId);
                var progress = videoManager.GetVideoDownloadProgress(routeId);

                // Any status other than Running or Paused leaves the status text empty.
                downloadProgressStatus.text = status switch
                {
                    RouteVideoDownloadStatus.Running => I18n.Get("RouteVideoDownloadStatusRunning"),
                    RouteVideoDownloadStatus.Paused => I18n.Get("RouteVideoDownloadStatusPaused"),
                    _ => ""
                };

                // Value is scaled by 100 for the bar; for example, 0.42 sets the bar to 42.
                downloadProgressBar.value = (float)(progress.Value * 100);

                var downloaded = Units.FormatMemoryParts(progress.DownloadedBytes);
                var total = Units.FormatMemoryParts(progress.TotalBytes);
                // When both amounts share a unit, the unit is written once. Parts ("120","MB") and
                // ("800","MB") give "120 / 800 MB". Parts ("900","KB") and ("1.2","GB") give "900
                // KB / 1.2 GB".
                var downloadedString = downloaded.Item2 == total.Item2
                    ? downloaded.Item1
                    : downloaded.Item1 + " " + downloaded.Item2;

                downloadProgressValue.text = downloadedString + " / " + total.Item1 + " " + total.Item2;
            };

            //only register until downloaded
            RegisterUpdateFunc(updateProgress, TimeSpan.FromSeconds(1));
            // Run once right away so the panel shows current values before the first timed update.
            updateProgress();
        }
    }
}
