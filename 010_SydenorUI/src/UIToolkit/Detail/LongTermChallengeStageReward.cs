/*
 * Fills one stage's reward slot with exactly one kind of reward, checked in this order: a part
 * image, then coins, then experience. A slot with no reward at all gets the "empty" class and
 * stops there. Otherwise it then gets "locked" or, if it is not locked, "achieved". Clicking a
 * part reward opens an avatar preview of that part.
 */
using System.Linq;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UserProfile.AvatarSetup;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class LongTermChallengeStageReward : UitkTemplateScript
    {
        public LongTermChallengeStageReward(
            VisualElement element, 
            LongTermChallengeStageRewardData data,
            bool showBackground,
            bool isLocked,
            bool isCompleted,
            string stageId,
            bool isYearlyReward
            ) : base(element)
        {
            var bg = Root.AssertQ("StageRewardBackground");
            var bgImage = Root.AssertQ<RemoteImage>("BlurredBackground");
            
            var coins = Root.AssertQ("Coins");
            var value = coins.AssertQ<Label>("Value");
            
            var xp = Root.AssertQ("Xp");
            var xpValue = xp.AssertQ<Label>("Value");
            
            var item = Root.AssertQ<RemoteImage>("Item");

            // All three reward views start hidden, so only the branch chosen below becomes
            // visible.
            coins.SetDisplay(false);
            xp.SetDisplay(false);
            item.SetDisplay(false);

            // we only handle a single Part reward right now
            var part = data?.Parts?.FirstOrDefault(x => x != null);
            // If Parts holds only nulls, or is null, and Coins and Experience are both 0, the slot
            // counts as empty and returns before any locked or achieved class is added.
            if (data == null || (part == null && data.Coins == 0 && data.Experience == 0))
            {
                bg.AddToClassList("empty");
                return;
            }

            // A part wins over currency: a reward with a part plus 50 coins shows only the part
            // image, and the coins are not displayed.
            if (part != null)
            {
                item.SetDisplay(true);
                item.Url = part.ImageUrl;
                if (showBackground)
                {
                    bgImage.Url = part.ImageUrl;
                }
                Root.SetPickingModeRecursive(PickingMode.Ignore);
                Root.AddToClassList("custom-cursor--pointer");
                Root.Clicked(() => ShowRewardPreview(part.Id),
                    $"stage/{stageId}/{(isYearlyReward ? "yearly-reward" : "monthly-reward")}");
            }
            else if (data != null && data.Coins > 0)
            {
                coins.SetDisplay(true);
                value.text = $"+{data.Coins}";
                if (showBackground)
                {
                    bgImage.LocalImage = Resources.Load<Texture2D>("Images/Design3/LongTermChallenge/coins-bg-blur");
                }
            }
            else if (data != null && data.Experience > 0)
            {
                xp.SetDisplay(true);
                xpValue.text = $"+{data.Experience}";
                if (showBackground)
                {
                    bgImage.LocalImage = Resources.Load<Texture2D>("Images/Design3/LongTermChallenge/xps-bg-blur");
                }
            }

            // Locked takes priority: the early return means a locked slot never also gets
            // "achieved", even if isCompleted is true.
            if (isLocked)
            {
                bg.AddToClassList("locked");
                return;
            }

            if (isCompleted)
            {
                bg.AddToClassList("achieved");
            }
        }

        private static void ShowRewardPreview(string id)
        {
            // The pushed screen is cast to AvatarPreviewScreen, and its controller is given a
            // one-item list holding the part id.
            var screen = (AvatarPreviewScreen)Screens.Push(new AvatarPreviewScreenAddress());
            screen.Controller.LoadWithPreviewPartIds(new () { id });
        }
    }
}
