/*
 * Renders a segment-accomplishment image: the segment's name, category and type styling over a
 * stored background, with a trophy, glow and text chosen by finishing position. The background and
 * its segment id come from the static LastPendingSegmentAccomplishment. That value must be set
 * before CreateImage and is cleared on every call, so each stored background is used at most once.
 * The image is made only when the result's segment matches that id and the result is in the top
 * ten. Otherwise the composer closes and returns null.
 */
using System;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Translation;
using Sydenor.UI.RouteSegments;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Composers
{
    public class RouteSegmentAccomplishmentComposer : UitkComposer
    {
        private VisualElement background;
        private VisualElement segmentElement;
        private Label segmentName;
        private Label segmentCategory;
        private VisualElement achievementsPart;
        private Label leftText;
        private Label rightText;
        private VisualElement trophyContent;
        private VisualElement trophyGlow;
        private VisualElement trophyImage;

        /// <summary>
        /// Pairs a background texture with the id of the segment it belongs to. Being static, it is
        /// shared by every instance and outlives any single composer.
        /// </summary>
        public static (Texture2D, string) LastPendingSegmentAccomplishment { get; set; } = (null, null);

        public override void Init()
        {
            base.Init();

            background = root.AssertQ("Background");
            segmentElement = root.AssertQ("Segment");
            segmentName = segmentElement.AssertQ<Label>("Title");
            segmentCategory = segmentElement.AssertQ<Label>("Tag");
            
            achievementsPart = root.AssertQ("AchievementsPart");
            leftText = achievementsPart.AssertQ<Label>("LeftText");
            rightText = achievementsPart.AssertQ<Label>("RightText");

            var centerContent = achievementsPart.AssertQ("CenterContent");
            trophyContent = centerContent.AssertQ("Trophy");
            trophyGlow = trophyContent.AssertQ("Glow");
            trophyImage = trophyContent.AssertQ("Image");
        }

        public async Task<Texture2D> CreateImage(RouteSegmentResult result)
        {
            var (backgroundTexture, expectedSegmentId) = LastPendingSegmentAccomplishment;
            // Cleared before validation, so a mismatched or rejected result also discards the
            // stored background.
            LastPendingSegmentAccomplishment = (null, null);
            
            if (result == null || expectedSegmentId != result.Segment.Id || backgroundTexture == null || !result.InTop10)
            {
                Close();
                return null;
            }

            var segment = result.Segment;
            
            SetSegmentType(segment.Type);
            segmentName.text = segment.Name;
            segmentCategory.SetTextOrHide(segment.ClimbCategory);

            background.style.backgroundImage = new StyleBackground(backgroundTexture);

            // The finishing position selects the right-hand text, trophy image and glow image
            // alike.
            var position = result.ExpectedResult.Position;
            
            leftText.text = I18n.Get("RouteSegmentFinishedTopLeftPart").ToUpper();
            // The position forms the translation key. For example, position 3 reads
            // RouteSegmentFinishedTop3.
            rightText.text = I18n.Get($"RouteSegmentFinishedTop{position}").ToUpper();

            trophyImage.style.backgroundImage = new StyleBackground(RouteSegmentResources.GetTrophyImage(position));
            trophyGlow.style.backgroundImage = new StyleBackground(RouteSegmentResources.GetTrophyGlowImage(position));

            return await Compose();
        }

        private void SetSegmentType(RouteSegmentType segmentType)
        {
            // Exactly one type class is turned on for a Climb, Sprint or Rolling segment. Any
            // other type leaves all three off.
            segmentElement.EnableInClassList("type-climb", segmentType == RouteSegmentType.Climb);
            segmentElement.EnableInClassList("type-sprint", segmentType == RouteSegmentType.Sprint);
            segmentElement.EnableInClassList("type-rolling", segmentType == RouteSegmentType.Rolling);
        }
    }
}
