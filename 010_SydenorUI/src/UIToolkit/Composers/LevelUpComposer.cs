/*
 * Renders a level-up image. The screenshot becomes the background and the level badge is set to
 * the new level. Once the badge image reports loaded, the base composer captures the panel into a
 * texture. If either input is null, or the badge does not load within ten seconds, the composer
 * closes and returns null.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Career.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Composers
{
    public class LevelUpComposer : UitkComposer
    {
        private const int LoadTimeoutMilliseconds = 10000;

        private VisualElement background;
        private LevelBadge levelBadge;

        public override void Init()
        {
            base.Init();
            
            background = root.AssertQ("Background");
            
            levelBadge = root.AssertQ<LevelBadge>("LevelBadge");
            levelBadge.Variant = LevelBadge.BadgeVariant.FullSize;
        }

        public async Task<Texture2D> CreateImage(Texture2D screenshot, CareerLevelViewModel newCareerLevel)
        {
            if (screenshot == null || newCareerLevel == null)
            {
                Close();
                return null;
            }
            
            background.style.backgroundImage = new StyleBackground(screenshot);
            
            var tcs = new TaskCompletionSource<bool>();
            void OnLoad() => tcs.SetResult(true);
            
            // The handler is attached before SetLevel, so a load raised during SetLevel is not
            // missed.
            levelBadge.ImageLoaded += OnLoad;
            levelBadge.SetLevel(newCareerLevel);

            // Races the badge load against a 10000 ms delay. The delay task keeps running even
            // when the load wins.
            var finishedTask = await Task.WhenAny(tcs.Task, Task.Delay(LoadTimeoutMilliseconds));
            if (finishedTask == tcs.Task)
            {
                return await Compose();
            }
            else
            {
                log.Warn("LevelUpComposer: Failed loading the level image");
                Close();
                return null;
            }
        }
    }
}
