/*
 * Shows either one activity insight or, when there is none, a promo for the riders portal. Set
 * decides by HasInsight. In the promo case it wires the promo button and returns. Otherwise a
 * single colour parsed from the insight's hex string tints the title, the icon and a radial
 * gradient background. The primary and secondary value blocks are shown only when the insight has
 * those values.
 */
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Drawing;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    public class InsightsWidget : UitkTemplateScript
    {
        private readonly VisualElement backgroundGradient;
        private readonly VisualElement content;

        private readonly VisualElement primaryVE;
        private readonly Label primaryTitle;
        private readonly Label primaryValue;

        private readonly VisualElement secondaryVE;
        private readonly Label secondaryTitle;
        private readonly Label secondaryValue;

        private readonly Label title;
        private readonly Image icon;

        private readonly VisualElement ridersPortalPromo;

        public InsightsWidget(VisualElement root)
            : base(root)
        {
            backgroundGradient = root.AssertQ("BackgroundGradient");
            content = root.AssertQ("Content");
            title = content.AssertQ<Label>("Message");
            icon = content.AssertQ<Image>("Icon");
            primaryVE = content.AssertQ("Primary");
            primaryTitle = primaryVE.AssertQ<Label>("Title");
            primaryValue = primaryVE.AssertQ<Label>("Value");
            secondaryVE = content.AssertQ("Secondary");
            secondaryTitle = secondaryVE.AssertQ<Label>("Title");
            secondaryValue = secondaryVE.AssertQ<Label>("Value");
            ridersPortalPromo = root.AssertQ("RidersPortalPromo");
        }

        public void Set(ActivitySummaryInsightsViewModel insights, System.Action openRidersPortalAction)
        {
            // Exactly one of the promo and the insight content is visible after these two calls.
            ridersPortalPromo.SetDisplay(!insights.HasInsight);
            content.SetDisplay(insights.HasInsight);
            if (!insights.HasInsight)
            {
                ridersPortalPromo.AssertQ<Button>("Button").Clicked(openRidersPortalAction, "insights/show-more");
                return;
            }

            var insight = insights.GetInsight();
            // This colour is parsed once and reused for the title, the gradient and the icon tint.
            var color = ColorUtils.FromHex(insight.Color);
            title.style.color = color;

            // The gradient fades the insight colour from 40% alpha to fully transparent.
            Color[] gradientColors =
            {
                Colors.WithAlpha(color, 0.4f),
                Colors.WithAlpha(color, 0.0f)
            };
            // A new gradient texture is generated on every Set that has an insight.
            backgroundGradient.style.backgroundImage =
                global::PeldaRia.Utils.Drawing.Graphics2DUtils.CreateRadialGradientTexture(635, gradientColors);

            title.text = insight.Title;
            // The icon is loaded from Resources by path. Resources.Load returns null when nothing
            // is found at that path, which leaves the icon empty.
            icon.vectorImage = Resources.Load<VectorImage>(insight.Icon);
            icon.tintColor = color;

            // A hidden block keeps the texts from any earlier Set call.
            primaryVE.SetDisplay(insight.HasPrimaryValue());
            if (insight.HasPrimaryValue())
            {
                primaryTitle.text = insight.PrimaryValueTitle;
                primaryValue.text = insight.PrimaryValue;
            }

            secondaryVE.SetDisplay(insight.HasSecondaryValue());
            if (insight.HasSecondaryValue())
            {
                secondaryTitle.text = insight.SecondaryValueTitle;
                secondaryValue.text = insight.SecondaryValue;
            }
        }
    }
}
