/*
 * Extends the completion overlay with a logo image and a background-effect texture loaded from
 * resources. SetLogoUrl must follow Initialize, because the logo view is created there. Each
 * layout pass pins the logo at 400 by 156, 40 units from the top and right edges.
 */
using Sydenor.UI.Common;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.CompletionScreen
{
    public class GlobalChallengeCompletionScreen : CompletionOverlayScreen
    {
        protected override void Initialize()
        {
            base.Initialize();

            logo = Create<UICachedRawImageView>(transform, "logo");
            backgroundEffect.Texture = Resources.Load<Texture2D>(EffectPath);
        }

        public void SetLogoUrl(string url)
        {
            logo.Url = url;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            logo.Size = new Vector2(400, 156);
            logo.Top = 40;
            logo.Right = Width - 40;
        }

        private UICachedRawImageView logo;

        private const string EffectPath = "Images/Design3/GlobalChallenge/background-effect";
    }
}
