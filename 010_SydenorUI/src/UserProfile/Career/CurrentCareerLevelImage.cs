/*
 * A cached image view that stays inactive and painted in the background color until its sprite
 * loads. Once loaded, it turns active and is tinted white. The Loaded callback and SetLevel both
 * run the same color update.
 */
using System;
using Sydenor.UI.Common;
using UnityEngine;

namespace Sydenor.UI.UserProfile.Career
{
    public class CurrentCareerLevelImage : UICachedImageView
    {
        protected override void Initialize()
        {
            base.Initialize();

            Loaded = UpdateCareerLevelImageColor;

            UpdateCareerLevelImageColor();
        }

        public void SetLevel(string url)
        {
            // A null, empty or whitespace URL leaves the previous URL in place, but the color is
            // still refreshed.
            if (!String.IsNullOrWhiteSpace(url))
            {
                Url = url;
            }

            UpdateCareerLevelImageColor();
            NeedsLayoutChildren = true;
        }

        private void UpdateCareerLevelImageColor()
        {
            if (IsLoaded)
            {
                Active = true;
                Color = Color.white;
            }
            else
            {
                Sprite = null;
                Active = false;
                Color = BackgroundColor;
            }
        }
    }
}
