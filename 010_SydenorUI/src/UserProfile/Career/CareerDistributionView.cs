/*
 * Draws into a texture a bar histogram of how users spread across career levels. The user's bar is
 * coloured with the level colour, the badge sits above it, and a percentile comparison label is
 * shown; a placeholder replaces this when data is missing. The two setters store state, toggle
 * visibility and request a layout. Drawing happens in LayoutChildren, because bar sizes depend on
 * the graph image's final size.
 */
using System.Linq;
using PeldaRia.UI;
using Sydenor.Backend.Career.Levels;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using UnityEngine;
using UnityEngine.UI;
using Sydenor.Backend.Translation;
using Sydenor.UI.Career.Levels;

namespace Sydenor.UI.UserProfile.Career
{
    public class CareerDistributionView : UIView
    {
        /// <summary>
        /// A 1-based bar index to highlight; a negative value means there is no data.
        /// </summary>
        private int userLevel;
        private int userExperiencePercentile;
        
        public const int ReferenceWidth = 512;
        public const int ReferenceHeight = 240;

        public const string NoDataPlaceholderUrl = "Images/Workouts/ilu-empty-state-no-data";
        
        private const int BarSpacing = 2;
        /// <summary>
        /// The minimum bar height in pixels. A zero value still draws a bar 10 pixels tall, and the
        /// rest of the height is scaled by value over max.
        /// </summary>
        private const int GraphZeroLevel = 10;

        private static readonly Color BaseBarColor = Colors.Workouts.White24;
        
        /// <summary>
        /// Starts as an empty array, and SetStatisticalData replaces null with empty, so the Length
        /// checks never see null.
        /// </summary>
        private float[] levelDistribution = new float[0];
        private Color levelColor;

        private UILabel comparisonLabel;
        private UIRawImage graphImage;
        private UICachedRawImageView currentBadgeImage;
        private UIRawImage NoDataPlaceholderImage;
        private UILabel NoDataPlaceholderLabel;

        #region Main methods
        public void SetUserCareerData(int userLevel, CareerMainLevelData currentMainLevel, int userExperiencePercentile)
        {
            this.userLevel = userLevel;
            this.userExperiencePercentile = userExperiencePercentile;
            // Without a main level, the bar falls back to the base bar colour.
            levelColor = currentMainLevel?.GetColor() ?? BaseBarColor;

            currentBadgeImage.Url = currentMainLevel?.BadgeData?.Url;
            // A positive percentile selects the comparison text and anything else selects the
            // beginner text; both receive the percentile as a format argument.
            comparisonLabel.Text = userExperiencePercentile > 0 
                ? I18n.Other.Get("careerPercentileComparison", userExperiencePercentile) 
                : I18n.Other.Get("careerPercentileComparisonBeginner", userExperiencePercentile);
            
            UpdateItemsVisibility();

            NeedsLayoutChildren = true;
        }

        public void SetStatisticalData(float[] levelDistribution)
        {
            this.levelDistribution = levelDistribution ?? new float[0];

            UpdateItemsVisibility();
            
            NeedsLayoutChildren = true;
        }
        #endregion
        
        #region Initialization methods
        protected override void Initialize()
        {
            base.Initialize();

            Size = new Vector2(ReferenceWidth, ReferenceHeight);
            BackgroundColor = Colors.Design3.Background.Canvas;

            graphImage = Create<UIRawImage>(transform, "graphImage");
            graphImage.Active = false;

            currentBadgeImage = Create<UICachedRawImageView>(transform, "currentBadgeImage");
            currentBadgeImage.Size = new Vector2(34f, 34f);
            currentBadgeImage.Active = false;
            
            comparisonLabel = LabelFactory.Design3.Create(transform, "comparisonLabel", LabelStyles.Text20Bold, Colors.Workouts.Light);
            comparisonLabel.Alignment = TextAnchor.MiddleLeft;
            comparisonLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;

            NoDataPlaceholderImage = Create<UIRawImage>(transform, "NoDataPlaceholderImage");
            NoDataPlaceholderImage.Texture = Resources.Load<Texture2D>(NoDataPlaceholderUrl);
            NoDataPlaceholderImage.Active = false;

            NoDataPlaceholderLabel = LabelFactory.Design3.Create(transform, "NoDataPlaceholderLabel", LabelStyles.Text20Bold, Colors.Workouts.Light);
            NoDataPlaceholderLabel.Color = Colors.Workouts.Light;
            NoDataPlaceholderLabel.name = "NoDataPlaceholderLabel";
            NoDataPlaceholderLabel.Alignment = TextAnchor.MiddleCenter;
            NoDataPlaceholderLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;
            NoDataPlaceholderLabel.Text = I18n.Other.Get("careerDistributionGraphNoData");
            NoDataPlaceholderLabel.TrimSize();
            NoDataPlaceholderLabel.Active = false;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            var CenterX = Width * 0.5f;

            comparisonLabel.TrimSize(Width - 48f);
            comparisonLabel.Position = new Vector2(24f, 16f);
            
            graphImage.Width = Width - 48f;
            graphImage.CenterX = CenterX;
            graphImage.Top = comparisonLabel.Bottom + 48f;
            // The graph fills the height left below the label, with a 24 bottom margin.
            graphImage.Height = Height - graphImage.Top - 24f;

            // The placeholder is a square 240/1024 of the view width, for example 120 by 120 at
            // width 512.
            NoDataPlaceholderImage.Size = (240f / 1024f) * Width * Vector2.one;
            NoDataPlaceholderImage.Center = new Vector2(CenterX, 0.383333f * Height);

            NoDataPlaceholderLabel.Center = new Vector2(CenterX, 0.81666f * Height);
            
            DrawGraph();
        }

        private void DrawGraph() 
        {
            var barCount = levelDistribution.Length;

            if (barCount == 0 || userLevel < 0)
            {
                return;
            }
            
            var maxValue = levelDistribution.Max();

            var realCanvasWidth = Mathf.CeilToInt(graphImage.Width);
            var uiHeight = Mathf.CeilToInt(graphImage.Height);
            // Example: with uiHeight 110, a maximum of 0.4 and a value of 0.2, the height is
            // round(0.5 * 100) + 10 = 60.
            int GetBarHeight(int s)
            {
                return Mathf.RoundToInt((levelDistribution[s] / maxValue) * (uiHeight - GraphZeroLevel)) + GraphZeroLevel;
            }

            /*
                Graph layout:
                - barWidth = (width - (barSpacing * (barCount - 1)) / barCount)
                - bar position = barWidth (1+2) pixlet increments 
                  - we achieve this defining correct barWidth for given width and barCount
            */
            var barWidth = (realCanvasWidth - (BarSpacing * (barCount - 1))) / barCount;
            // barWidth drops to zero or below when the bars and gaps do not fit the width. A zero
            // maximum would divide by zero in GetBarHeight.
            if (barWidth <= 0 || maxValue == 0f)
            {
                return;
            }
            // Integer division can leave the bars narrower than the canvas. For example, width 465
            // with 20 bars gives barWidth (465 - 38) / 20 = 21 and realWidth 458, and the image
            // stretches the texture over 465.
            var realWidth = barWidth * barCount + BarSpacing * (barCount - 1);
            // The texture is reused when its size matches, and it is cleared before bars are
            // painted.
            var graphTexture = ClearGraphTexture(realWidth, uiHeight);
                
            for (var i = 0; i < barCount; i++)
            {
                var colorLevel = i + 1;
                // Bars start at x = 0 and step by barWidth + 2. Unity textures have their origin
                // at the bottom left, so bars grow upward.
                var barPosition = (barWidth + BarSpacing) * i;

                var barHeight = GetBarHeight(i);
                
                var color = colorLevel == userLevel 
                    ? levelColor
                    : BaseBarColor;

                graphTexture.SetPixels32(barPosition, 
                    0,
                    barWidth, barHeight, 
                    ColorArray(barWidth * barHeight, color));

                if (colorLevel == userLevel)
                {
                    // Converts texture pixels to UI units, because the texture is stretched across
                    // the image width.
                    var graphRatio = (float)realCanvasWidth / realWidth;
                    
                    // Center of N-th bar
                    currentBadgeImage.CenterX = graphImage.Left + ((barPosition + (barWidth * 0.5f)) * graphRatio);
                    
                    // The badge is placed above the tallest of the highlighted bar and its
                    // neighbours, so it clears adjacent bars. A missing neighbour counts as 0.
                    var previousHeight = i > 0 ? GetBarHeight(i-1) : 0;
                    var nextHeight = i < barCount-1 ? GetBarHeight(i+1) : 0;
                    
                    var maxGraphLevel = Mathf.Max(previousHeight, barHeight, nextHeight);
                    
                    currentBadgeImage.Bottom = (graphImage.Bottom - maxGraphLevel) - 5.8f; // 5.8f is just magic number
                }
            }
            // Apply uploads the changed pixels to the GPU; without it the image would not show the
            // new bars.
            graphTexture.Apply();
        }

        /// <summary>
        /// A new RGBA32 texture is created only when the size changes. Point filtering keeps bar
        /// edges sharp. It is then filled with default Color32 values, which are fully transparent.
        /// </summary>
        private Texture2D ClearGraphTexture(int width, int height)
        {
            if (graphImage.Texture == null
                || graphImage.Texture.width != width
                || graphImage.Texture.height != height)
            {
                graphImage.Texture = new Texture2D(width, height, TextureFormat.RGBA32, false)
                {
                    wrapMode = TextureWrapMode.Clamp,
                    filterMode = FilterMode.Point
                };
            }

            ((Texture2D) graphImage.Texture).SetPixels32(0, 0, width, height, 
                new Color32[width * height]);

            return (Texture2D) graphImage.Texture;
        }

        private static Color32[] ColorArray(int size, Color32 color = default) 
        {
            var colors = new Color32[size];
            for (int i = 0; i < colors.Length; i++) 
            {
                colors[i] = color;
            }
            return colors;
        }
        
        /// <summary>
        /// Data is missing when there is no distribution, the level is negative or the percentile
        /// is negative; the graph, badge and label are then hidden and the placeholder is shown.
        /// </summary>
        private void UpdateItemsVisibility()
        {
            if (levelDistribution.Length == 0 || userLevel < 0 || userExperiencePercentile < 0)
            {
                graphImage.Active = currentBadgeImage.Active = comparisonLabel.Active = false;
                
                NoDataPlaceholderLabel.Active = NoDataPlaceholderImage.Active = true;
            }
            else
            {
                graphImage.Active = comparisonLabel.Active = true;
                // The badge shows only when the level falls within the bars and a badge URL has
                // been set. SetUserCareerData sets the URL before calling this.
                currentBadgeImage.Active = levelDistribution.Length >= userLevel && !string.IsNullOrEmpty(currentBadgeImage.Url);
                
                NoDataPlaceholderLabel.Active = NoDataPlaceholderImage.Active = false;
            }
        }
        #endregion
    }
}
