/*
 * Fills a route tile from a RouteTileContainer and keeps its tags, rating, elevation profile and
 * video-download controls in step. Set picks one of two modes. If the route asks for detailed
 * video info and the video manager has info for it, the tile shows size and quality tags, or a
 * progress bar with a pause/resume button while the download is unfinished. Otherwise it shows the
 * riders, quality, AR, official and private tags. While a download is pending,
 * UpdateVideoDownloadStatus is polled through Unity's InvokeRepeating and restores the finished
 * layout once the status reaches Done. LayoutChildren places the rating above the title, the
 * profile on the bottom edge and the download controls.
 */
using System.Linq;
using Caliburn.Micro;
using PeldaRia.UI;
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Route.Content;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Common.Tiles.Widgets;
using Sydenor.UI.Route.Content;
using Sydenor.UI.Route.Tiles.Widgets;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Route.Content.Container;
using Sydenor.Backend.Route.Video;
using static Sydenor.UI.Common.Consts.Colors;
using UnityEngine;

namespace Sydenor.UI.Route.Tiles
{
    public class RouteTileView : AdvancedTileView, ISettableTile<RouteTileContainer>
    {
        #region SERIALIZED FIELDS

        private TileTagView liveRidersTag;
        private TileTagView videoQualityTag;
        private TileTagView videoSizeTag;
        private TileTagView arTag;
        private TileTagView challengeDoneTag;
        
        private TileTagView officialTag;
        private TileTagView privateTag;
        private TileRatingView ratingView;
        private TileRouteProfileView profileView;

        private VideoDownloadProgressView videoDownloadProgressView;
        private SimpleButton toggleDownloadButton;

        private RouteVideoManager videoManager;
        
        private const float RatingViewTitleMargin = 24f;
        
        #endregion
 
        #region PROPERTY INTERFACE

        private float RatingViewIconSize => LargeTile ? 28 : 20;
        private float ProfileHeigth => LargeTile ? 60 : 50;

        #endregion

        #region BASE API

        /// <summary>
        /// Set when the route's challenge task is completed; it dims the background through
        /// DimBackground.
        /// </summary>
        private bool challengeOverlay = false;
        /// <summary>
        /// Cleared at the start of Set and set again only at its end, so ContentReady reports false
        /// during Set and after an early return for null route data.
        /// </summary>
        private bool contentReady = false;
        protected override bool DimBackground => challengeOverlay || base.DimBackground;
        public override bool ContentReady => base.ContentReady && contentReady;
        /// <summary>
        /// Returns 0 until Initialize has created ratingView.
        /// </summary>
        public float RatingViewTop => ratingView != null ? ratingView.Top : 0;

        /// <summary>
        /// Hides the base Data property; the getter yields null when the base holds data of another
        /// type.
        /// </summary>
        public new RouteTileContainer Data
        {
            get => base.Data as RouteTileContainer;
            set => base.Data = value;
        }
        
        protected override void Awake()
        {
            base.Awake();
            // Resolved in Awake so that Set, ToggleVideoDownload and the polling callback can use
            // it.
            videoManager = IoC.Get<RouteVideoManager>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            
            // Tags are created once with placeholder texts such as "0" and "1 GB"; Set replaces
            // the texts and the visibility for each route.
            liveRidersTag = AddTag("Images/Design3/icon-user-bigger", "0", Design3.Semantic.Positive800, Design3.Text.OnColor, Design3.Icon.OnColor);
            videoQualityTag = AddTag(null, "HD", Design3.NonContextual.DarkInkBlue.Default);
            videoSizeTag = AddTag(null, "1 GB", Design3.NonContextual.DarkInkBlue.Default);
            arTag = AddTag(null, "AR", Design3.NonContextual.DarkInkBlue.Default);
            challengeDoneTag = AddTag("Images/Design3/icon-yes", I18n.Get("DoneTag"), Design3.NonContextual.JonquilYellow.Default, Design3.NonContextual.DarkInkBlue.Default, Design3.NonContextual.DarkInkBlue.Default);

            officialTag = AddTag("Images/Design3/icon-official", null, Design3.NonContextual.JonquilYellow.Default, null, Design3.Background.Canvas);
            privateTag = AddTag("Images/Design3/icon-lock", null, Design3.Background.Canvas);
            
            ratingView = UIRect.Create<TileRatingView>(transform, "ratingView");
            profileView = UIRect.Create<TileRouteProfileView>(transform, "profileView");
            
            videoDownloadProgressView = UIRect.Create<VideoDownloadProgressView>(transform, "videoDownloadProgressView");
            toggleDownloadButton = ButtonFactory.Design3.Create(transform, "toggleDownloadButton", Common.Styles.ButtonStyles.Secondary.LargeRoundIcon, icon: DownloadIconSprite, action: ToggleVideoDownload);
            toggleDownloadButton.DisableNavigation();
        }        
        
        private static Sprite downloadIconSprite;
        /// <summary>
        /// Loaded lazily on first use and kept in static fields, so every tile shares one sprite
        /// instance.
        /// </summary>
        private static Sprite DownloadIconSprite => downloadIconSprite ??= Resources.Load<Sprite>("Images/Design3/icon-download");
        private static Sprite pauseIconSprite;
        private static Sprite PauseIconSprite => pauseIconSprite ??= Resources.Load<Sprite>("Images/Design3/icon-pause");
        public void Set(RouteTileContainer dataContainer, global::PeldaRia.Utils.Units.UnitSystem unitSystem)
        {
            // Stops polling left over from an earlier Set, so a reused tile does not keep tracking
            // the previous route; polling is restarted below only while a download is pending.
            CancelInvoke(nameof(UpdateVideoDownloadStatus));
            
            contentReady = false;
            
            var data = dataContainer.Data;
            
            // With no route data, only the partner logo is cleared: Data, tags and profile keep
            // their previous state, and contentReady stays false.
            if (data == null)
            {
                SetPartnerLogo(null); 
                return;
            }
            
            Data = dataContainer;
            
            // The second argument is true when the container's address belongs to the long-term
            // challenge page.
            SetDetailPageAddress(new RouteDetailScreenAddress(data.RouteId, dataContainer.Address.IsOfScreen(AddressRegistry.DetailAddress.LongTermChallenge.Page)));
            
            SetBackgroundImage(data.Thumbnail);
            SetTitle(data.Name);
            
            profileView.Set(data.SimplifiedGeometryPoints?.ToList(), data.UserProgress, data.AscendedMeters);


            string videoQuality;
            RouteTileFormatter formatter;
            string size;
            bool showVideoDownloadTags;
            RouteVideoDownloadStatus status;

            // Detailed mode needs both the route flag and video info from the manager; if the
            // manager has no info, the normal tags are used even though the flag is set.
            if (data.ShowDetailedVideoInfo && videoManager.GetVideoInfo(data.RouteId) != null)
            {
                var info = videoManager.GetVideoInfo(data.RouteId);
                size = Backend.Utils.Units.FormatMemory(info.Size);
                // Any status other than Done counts as pending, for example Running or Paused. The
                // size and quality tags and the profile are then hidden, and the button and
                // progress bar take their place.
                showVideoDownloadTags = videoManager.GetVideoDownloadStatus(data.RouteId) != RouteVideoDownloadStatus.Done;
                videoSizeTag.Set(size);
                videoQuality = info.GetVideoQualityString();
                videoQualityTag.Set(videoQuality);
                videoSizeTag.Active = !showVideoDownloadTags;
                videoQualityTag.Active = !showVideoDownloadTags && !string.IsNullOrEmpty(videoQuality);

                toggleDownloadButton.Active = showVideoDownloadTags;
                liveRidersTag.Active = false;
                arTag.Active = false;
                officialTag.Active = false;
                privateTag.Active = false;
                
                profileView.Active = !showVideoDownloadTags;
                videoDownloadProgressView.Active = showVideoDownloadTags;
                if (showVideoDownloadTags)
                {
                    status = videoManager.GetVideoDownloadStatus(data.RouteId);
                    videoDownloadProgressView.Set(status, videoManager.GetVideoDownloadProgress(data.RouteId));
                    // A running download shows the pause icon and any other status shows the
                    // download icon, matching what ToggleVideoDownload will do on the next press.
                    toggleDownloadButton.Icon = status == RouteVideoDownloadStatus.Running ? PauseIconSprite : DownloadIconSprite;
                    // Polls at once, then once per second, until UpdateVideoDownloadStatus sees
                    // Done or loses its data.
                    InvokeRepeating(nameof(UpdateVideoDownloadStatus), 0f, 1f);
                }
            } 
            else 
            {
                // Normal mode: video download views are hidden and the tags come from route data.
                challengeDoneTag.Set(I18n.Get("DoneTag"));
                liveRidersTag.Set(data.OnlineRidersCount.ToString());
                videoQuality = GetVideoQualityString(data);
                videoQualityTag.Set(videoQuality);
                videoQualityTag.Active = !string.IsNullOrEmpty(videoQuality);
                liveRidersTag.Active = data.OnlineRidersCount > 0;
                // The AR tag is shown only when the route's flags contain "ar".
                arTag.Active = data.Flags.Contains("ar");
                officialTag.Active = data.IsOfficialContent;
                privateTag.Active = data.Accessibility == SoldeTia.Bff.Model.Response.RouteAccessibility.Private;
                videoSizeTag.Active = false;
                profileView.Active = true;
                videoDownloadProgressView.Active = false;
                toggleDownloadButton.Active = false;
            }
            
            formatter = new RouteTileFormatter(data);
            
            // Attributes are cleared first so a reused tile does not accumulate them; they are
            // always added as length, climb, estimated time, then coins.
            ClearAttributes();
            AddAttribute(formatter.Length);
            AddAttribute(formatter.UpClimb);
            AddAttribute(formatter.EstimatedTime);
            AddAttribute(formatter.Coins);

            ratingView.SetRating((float)data.Rating);

            // Comparing with true treats anything but true as not done, including null if the
            // value is nullable.
            challengeDoneTag.Active = data.ChallengeTaskCompleted == true;
            challengeOverlay = data.ChallengeTaskCompleted == true;
            
            SetPartnerLogo(data.Partner);

            // Visibility and texts changed above, so a layout pass is requested; contentReady is
            // set last so the tile reports ready only after a complete Set.
            NeedsLayoutChildren = true;
            contentReady = true;
        }
        
        /// <summary>
        /// Does nothing without route data or video info. Running is paused and Paused is resumed;
        /// the resume call is not awaited, and other statuses are ignored. The button icon is
        /// updated by the next poll through SetDownloadIcon, not here.
        /// </summary>
        void ToggleVideoDownload()
        {
            var data = Data?.Data;
            if (data == null) return;
            if (videoManager.GetVideoInfo(data.RouteId) == null) return;
            
            switch (videoManager.GetVideoDownloadStatus(data.RouteId))
            {
                case RouteVideoDownloadStatus.Running:
                    videoManager.PauseVideoDownload(data.RouteId);
                    break;
                case RouteVideoDownloadStatus.Paused:
                    videoManager.ResumeVideoDownloadAsync(data.RouteId);
                    break;
            }
        }
        /// <summary>
        /// Statuses other than Running and Paused leave the current icon unchanged.
        /// </summary>
        void SetDownloadIcon(RouteVideoDownloadStatus downloadStatus)
        {
            switch (downloadStatus)
            {
                case RouteVideoDownloadStatus.Running:
                    toggleDownloadButton.Icon = PauseIconSprite;
                    break;
                case RouteVideoDownloadStatus.Paused:
                    toggleDownloadButton.Icon = DownloadIconSprite;
                    break;                
            }
        }
        /// <summary>
        /// Update func
        /// </summary>
        void UpdateVideoDownloadStatus()
        {
            var data = Data?.Data;
            // Stops its own repeating call when there is no manager, no data, or the route does
            // not show detailed video info, which also ends the polling started in OnEnable for
            // such tiles.
            if (videoManager == null || data == null || data.ShowDetailedVideoInfo == false)
            {
                CancelInvoke(nameof(UpdateVideoDownloadStatus));
                return;
            }
            
            var routeId = Data?.Data?.RouteId;
            if (routeId == null) return;
            
            var status = videoManager.GetVideoDownloadStatus(Data.Data.RouteId);
            
            // On Done, polling stops and the tile switches to the finished layout that Set would
            // build for Done: profile and size tag shown, quality tag only if it has text.
            if (status == RouteVideoDownloadStatus.Done)
            {
                CancelInvoke(nameof(UpdateVideoDownloadStatus));
                toggleDownloadButton.Active = false;
                videoDownloadProgressView.Active = false;
                profileView.Active = true;
                videoQualityTag.Active = videoQualityTag.HasText;;
                videoSizeTag.Active = true;
                NeedsLayoutChildren = true;
                return;
            }
            
            // While still pending, each tick refreshes the bar, the labels and the pause/download
            // icon.
            videoDownloadProgressView.Set(status, videoManager.GetVideoDownloadProgress(Data.Data.RouteId));
            SetDownloadIcon(status);

        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            CancelInvoke(nameof(UpdateVideoDownloadStatus));
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Polling runs only while the tile is enabled.
            CancelInvoke(nameof(UpdateVideoDownloadStatus));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Restarts polling every 0.25 s whatever the state. The first tick cancels it again
            // when there is no data or detailed info, and on Done it reapplies the finished
            // layout.
            InvokeRepeating(nameof(UpdateVideoDownloadStatus), 0f, .25f);
        }
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            LayoutPartnerLogo();
            LayoutRating();
            LayoutProfile();
            
            // The bar is the tile width less 24 on each side and 24 high, centred, with its bottom
            // 24 above the tile's bottom. For example, a tile width of 400 gives 352.
            videoDownloadProgressView.Width = Width - 2 * 24;
            videoDownloadProgressView.Height = RatingViewTitleMargin;
            
            videoDownloadProgressView.CenterX = Width / 2;
            videoDownloadProgressView.Bottom = Height - RatingViewTitleMargin;
            
            toggleDownloadButton.SetPreferredSize();
            // The download button sits in the top-right corner, inset 24 from the top and the
            // right edge.
            toggleDownloadButton.Top = RatingViewTitleMargin;
            toggleDownloadButton.Right = Width - RatingViewTitleMargin;
        }

        #endregion

        #region API
        
        private void LayoutRating()
        {
            ratingView.SetIconSize(RatingViewIconSize);
            ratingView.TrimSize();
            
            // With an active partner logo, the rating starts 24 to the right of it; otherwise it
            // aligns with the title inset.
            if (partnerLogo != null && partnerLogo.Active)
            {
                ratingView.Left = partnerLogo.Right + RatingViewTitleMargin;
            }
            else
            {
                ratingView.Left = TitleInset.x;
            }

            // The rating's bottom sits 24 above the title's top; without a title label the
            // reference is 0, so the bottom becomes -24.
            ratingView.Bottom = (titleLabel != null ? titleLabel.Top : default) - RatingViewTitleMargin;
        }

        private void LayoutProfile()
        {
            profileView.Width = Width;
            // Height is 60 on large tiles and 50 otherwise; the profile spans the full width, with
            // its bottom on the tile's bottom.
            profileView.Height = ProfileHeigth;
            profileView.Left = 0f; 
            profileView.Bottom = Height;
        }

        /// <summary>
        /// Returns the highest quality found in the flags, checked in the order 4k, 2k, hd. A route
        /// flagged both "hd" and "4k" gives "4K", and a route with none of them gives null, which
        /// hides the quality tag.
        /// </summary>
        public static string GetVideoQualityString(RouteTileViewModel route)
        {
            if (route.Flags.Contains("4k"))
                return "4K";
            
            if (route.Flags.Contains("2k"))
                return "2K";
            
            if (route.Flags.Contains("hd"))
                return "HD";
            
            return null;
        }
        #endregion
    }
}
